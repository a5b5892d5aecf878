/*
 * Keeps a view model for every message in the alarm storage, keyed by Id, and keeps them in step
 * through the storage's events. Every change is queued to the UI dispatcher, so _alarms is touched
 * only on the UI thread. After each change, Refresh rebuilds the current page's list and the
 * high-priority message. Run must be called to connect to AlarmStorageContext.Storage; before that
 * the panel is empty. A one-minute timer passes its ticks on to every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using MongoDB.Bson;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Alarm.Storage.Interfaces;

namespace Trainer.Alarm.Controls.ViewModel
{
    /// <summary>
    /// Модель представления панели сообщений: сообщения хранилища, разложенные по страницам.
    /// </summary>
    public class AlarmsViewModel : ViewModelBase
    {
        /// <summary>
        /// Every message known from storage; CurrentAlarms is a filtered, sorted projection of it
        /// that Refresh rebuilds.
        /// </summary>
        private readonly Dictionary<ObjectId, AlarmItemViewModel> _alarms = new Dictionary<ObjectId, AlarmItemViewModel>();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread every 60000 ms, so its
        /// handler dispatches to the UI.
        /// </summary>
        private readonly Timer _oneMinuteTimer = new Timer(60000);
        private IMessagesStorage _storage;
        private AlarmsListPage _currentPage;
        private IReadOnlyList<AlarmItemViewModel> _currentAlarms = Array.Empty<AlarmItemViewModel>();
        private AlarmItemViewModel _highPriorityAlarm;
        private bool _showOnlyUnacknowledgedAlarms;

        public AlarmsViewModel()
        {
            SetUserFilters = new SetUserFiltersViewModel();
            SetUserFilters.FiltersChanged += (sender, args) => Refresh();
            // Enabled while any message on the current page can be acknowledged; it is checked
            // against the list last built by Refresh.
            AcknowledgePageCommand = new ViewCommand(e => AcknowledgePage(), e => CurrentAlarms.Any(CanAcknowledge));
            _oneMinuteTimer.Elapsed += (sender, args) => Dispatch(() =>
            {
                // Loops over a copy of the values so that the dictionary can change while the
                // items handle the tick.
                foreach (AlarmItemViewModel alarm in _alarms.Values.ToList())
                {
                    alarm.OneMinuteTimerHandler(sender, args);
                }
            });
        }

        /// <summary>
        /// Текущая страница панели.
        /// </summary>
        public AlarmsListPage CurrentPage
        {
            get => _currentPage;
            set
            {
                SetValue(ref _currentPage, value);
                // Switching pages rebuilds the list at once, with no new data needed.
                Refresh();
            }
        }

        /// <summary>
        /// Сообщения текущей страницы, новые сверху.
        /// </summary>
        public IReadOnlyList<AlarmItemViewModel> CurrentAlarms
        {
            get => _currentAlarms;
            private set => SetValue(ref _currentAlarms, value);
        }

        /// <summary>
        /// Самое важное активное неотложенное сообщение.
        /// </summary>
        public AlarmItemViewModel HighPriorityAlarm
        {
            get => _highPriorityAlarm;
            private set => SetValue(ref _highPriorityAlarm, value);
        }

        /// <summary>
        /// <c>true</c>, если на странице новых сообщений показываются только неквитированные.
        /// </summary>
        public bool ShowOnlyUnacknowledgedAlarms
        {
            get => _showOnlyUnacknowledgedAlarms;
            set
            {
                SetValue(ref _showOnlyUnacknowledgedAlarms, value);
                // The flag affects only the Incoming page, but the list is rebuilt whatever page
                // is shown.
                Refresh();
            }
        }

        /// <summary>
        /// Пользовательские фильтры по местам.
        /// </summary>
        public SetUserFiltersViewModel SetUserFilters { get; }

        /// <summary>
        /// Квитировать сообщения текущей страницы.
        /// </summary>
        public ICommand AcknowledgePageCommand { get; }

        /// <summary>
        /// Подключается к хранилищу сообщений и загружает его сообщения.
        /// </summary>
        public void Run()
        {
            // Unsubscribing from the previous storage first means that calling Run again does not
            // double the handlers or keep receiving events from a replaced storage.
            if (_storage != null)
            {
                _storage.AddItemEvent -= ItemEventHandler;
                _storage.UpdateItemEvent -= ItemEventHandler;
                _storage.AddItemsEvent -= ItemsEventHandler;
                _storage.UpdateItemsEvent -= ItemsEventHandler;
                _storage.RemovedItemsEvent -= RemovedItemsEventHandler;
            }
            _storage = AlarmStorageContext.Storage;
            _storage.AddItemEvent += ItemEventHandler;
            _storage.UpdateItemEvent += ItemEventHandler;
            _storage.AddItemsEvent += ItemsEventHandler;
            _storage.UpdateItemsEvent += ItemsEventHandler;
            _storage.RemovedItemsEvent += RemovedItemsEventHandler;
            Dispatch(() =>
            {
                // Clears and reloads everything from Get, so after a repeated Run only the current
                // storage's messages remain; AddOrUpdate keeps messages already added by an event
                // from being duplicated.
                Clear();
                foreach (AlarmItem alarm in _storage.Get())
                {
                    AddOrUpdate(alarm);
                }
                Refresh();
            });
            _oneMinuteTimer.Start();
        }

        /// <summary>
        /// Убирает все сообщения с панели (после очистки хранилища).
        /// </summary>
        public void Reset()
        {
            Dispatch(() =>
            {
                Clear();
                Refresh();
            });
        }

        /// <summary>
        /// Квитирует неквитированные неотложенные сообщения текущей страницы одним пакетом.
        /// </summary>
        public void AcknowledgePage()
        {
            // Groups the ids by item name: two messages from item A and one from B give a lookup
            // with two keys. Count is the number of keys, so it is above zero when anything can be
            // acknowledged.
            ILookup<string, ObjectId> alarmIds = CurrentAlarms.Where(CanAcknowledge).ToLookup(e => e.ItemFullName, e => e.Id);
            if (alarmIds.Count > 0)
            {
                // The panel is not changed here; it changes only through the storage event
                // handlers.
                AlarmStorageContext.Storage.Acknowledge(alarmIds);
            }
        }

        private static bool CanAcknowledge(AlarmItemViewModel alarm)
        {
            // A shelved message cannot be acknowledged from the panel, even when it is
            // unacknowledged.
            return alarm.State == AlarmState.Unacknowledged && alarm.Shelve == AlarmShelve.Unshelved;
        }

        private bool IsOnPage(AlarmItemViewModel alarm)
        {
            // Event messages belong only to the OperatorActions page, and that page shows nothing
            // else; an event message on Incoming gives false.
            if (CurrentPage == AlarmsListPage.OperatorActions || alarm.Condition == AlarmCondition.Event)
            {
                return CurrentPage == AlarmsListPage.OperatorActions && alarm.Condition == AlarmCondition.Event;
            }
            // The same rule applies to shelved messages: they appear only on the Shelved page,
            // which holds only shelved non-event messages.
            if (CurrentPage == AlarmsListPage.Shelved || alarm.Shelve == AlarmShelve.Shelved)
            {
                return CurrentPage == AlarmsListPage.Shelved && alarm.Shelve == AlarmShelve.Shelved;
            }
            // Only non-event, unshelved messages reach this point.
            switch (CurrentPage)
            {
                case AlarmsListPage.Incoming:
                    return !ShowOnlyUnacknowledgedAlarms || alarm.State == AlarmState.Unacknowledged;
                case AlarmsListPage.UnacknowledgedBasic:
                    return alarm.State == AlarmState.Unacknowledged;
                case AlarmsListPage.Acknowledged:
                    return alarm.State == AlarmState.Acknowledged;
                case AlarmsListPage.Gone:
                    return alarm.Status == AlarmStatus.Inactive;
                case AlarmsListPage.Active:
                    return alarm.Status == AlarmStatus.Active;
                // Any other page value shows no messages.
                default:
                    return false;
            }
        }

        private void Refresh()
        {
            // Applies the page rule and the user's location filters; a larger AlarmGuidTimeKey is
            // shown higher.
            CurrentAlarms = _alarms.Values.Where(e => IsOnPage(e) && SetUserFilters.IsVisible(e.Location))
                                          .OrderByDescending(e => e.AlarmGuidTimeKey)
                                          .ToList();
            // Ignores the page and the user's filters. The smallest AlarmCriticalness wins, so
            // criticalness 1 beats 2, and ties go to the largest AlarmGuidTimeKey; the result is
            // null when no active unshelved non-event message exists.
            HighPriorityAlarm = _alarms.Values.Where(e => e.Condition != AlarmCondition.Event
                                                          && e.Status == AlarmStatus.Active
                                                          && e.Shelve == AlarmShelve.Unshelved)
                                              .OrderBy(e => e.AlarmCriticalness)
                                              .ThenByDescending(e => e.AlarmGuidTimeKey)
                                              .FirstOrDefault();
        }

        private void AddOrUpdate(AlarmItem alarm)
        {
            if (_alarms.TryGetValue(alarm.Id, out AlarmItemViewModel existed))
            {
                // Updating the existing view model in place keeps the view's bindings to that
                // object valid.
                existed.Update(alarm);
                return;
            }
            _alarms.Add(alarm.Id, new AlarmItemViewModel(alarm));
        }

        private void Remove(ObjectId id)
        {
            if (_alarms.Remove(id, out AlarmItemViewModel removed))
            {
                // Items that are removed are marked, so code still holding them can tell that they
                // are gone.
                removed.IsRemoved = true;
            }
        }

        private void Clear()
        {
            // Copies the keys because Remove changes the dictionary during the loop.
            foreach (ObjectId id in _alarms.Keys.ToList())
            {
                Remove(id);
            }
        }

        private static void Dispatch(Action action)
        {
            // BeginInvoke queues the action and returns at once, so storage events from any thread
            // run on the UI thread in the order they were queued.
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Serves both single add and single update events, since AddOrUpdate handles both cases.
        /// </summary>
        private void ItemEventHandler(object sender, AlarmItemEventArgs e)
        {
            Dispatch(() =>
            {
                AddOrUpdate(e.Alarm);
                Refresh();
            });
        }

        private void ItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            Dispatch(() =>
            {
                foreach (AlarmItemEventArgs args in e.ItemArgsCollection)
                {
                    AddOrUpdate(args.Alarm);
                }
                // A batch is refreshed once, after all of its items are applied.
                Refresh();
            });
        }

        private void RemovedItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            Dispatch(() =>
            {
                foreach (AlarmItemEventArgs args in e.ItemArgsCollection)
                {
                    // Unknown ids are ignored by Remove.
                    Remove(args.Alarm.Id);
                }
                Refresh();
            });
        }
    }
}
