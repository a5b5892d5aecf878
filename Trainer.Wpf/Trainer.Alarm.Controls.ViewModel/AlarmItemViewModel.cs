/*
 * Wraps one stored AlarmItem for display, reading most properties straight from it and writing
 * changes back into it with a property-change notification. Acknowledge, shelve and unshelve
 * requests go to the shared AlarmStorageContext.Storage instead of changing local fields; the
 * resulting state comes back later through Update, which copies state, status, shelve and unshelve
 * time and then refreshes the icon flags. A Criticalness value is rebuilt whenever priority, state
 * or status is set, while the GuidTimeKey is built once at construction. In the viewer a shared
 * pulse timer drives the icon's blink, and CheckUnshelve releases a shelved alarm once its
 * unshelve time has passed.
 */
using System;
using System.Globalization;
using System.Timers;
using System.Windows;
using System.Windows.Input;

using MongoDB.Bson;

using Shared.MvvmHelpers;

using Trainer.Alarm.Controls.Interfaces;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Model.ViewModel;

namespace Trainer.Alarm.Controls.ViewModel
{
    public class AlarmItemViewModel : ViewModelBase, IAlarmItemViewModel
    {
        #region Private Fields

        /// <summary>
        /// Created with the instance so UpdateAlarmIcon in the constructor and the pulse handler
        /// can set flags on it without a null check; the AlarmIcon setter may replace it later.
        /// </summary>
        private AlarmIconViewModel _alarmIcon = new AlarmIconViewModel();

        /// <summary>
        /// The wrapped record; most public properties read and write straight through to it, so it
        /// is the single place these values live.
        /// </summary>
        private AlarmItem _alarmItem;

        private bool _alarmIconVisible;

        private bool _isRemoved;

        /// <summary>
        /// Cached value built from Priority, State and Status; each of those three setters swaps in
        /// a new instance so it always matches the current triple.
        /// </summary>
        private Criticalness _alarmCriticalness;

        private GuidTimeKey _alarmGuidTimeKey;

        #endregion

        #region Constructor

        /// <summary>
        /// AlarmItemViewModel
        /// </summary>
        /// <param name="alarmItem"></param>
        public AlarmItemViewModel(AlarmItem alarmItem)
        {
            // Must be assigned first, because every property read later in the constructor, and
            // every command predicate, goes through this field.
            _alarmItem = alarmItem;

            // Commands

            AcknowledgeAlarmCommand = new ViewCommand(ExecuteAcknowledgeAlarmCommand, CanExecuteAcknowledgeAlarmCommand);

            ShelveAlarmCommand = new ViewCommand(ExecuteShelveAlarmCommand, CanExecuteShelveAlarmCommand);

            UnshelveAlarmCommand = new ViewCommand(ExecuteUnshelveAlarmCommand, CanExecuteUnshelveAlarmCommand);

            ToAssociatedDisplayCommand = new ViewCommand(ExecuteToAssociatedDisplayCommand, CanExecuteToAssociatedDisplayCommand);

            ShowFaceplateCommand = new ViewCommand(ExecuteShowFaceplateCommand, CanExecuteShowFaceplateCommand);

            ShowTuningCommand = new ViewCommand(ExecuteShowTuningCommand, CanExecuteShowTuningCommand);

            ShowTrendCommand = new ViewCommand(ExecuteShowTrendCommand, CanExecuteShowTrendCommand);

            // Only in the viewer is the item subscribed to the shared pulse timer; otherwise this
            // constructor leaves PulseTimerHandler unattached and the icon's Blink is not driven
            // from here.
            if (BaseViewModel.UsedInViewer)
            {
                // A weak subscription keeps the long-lived shared timer from holding this view
                // model alive after the list drops it, so no explicit unsubscribe is needed.
                WeakEventManager<Timer, ElapsedEventArgs>.AddHandler(BaseViewModel.PulseTimer, nameof(Timer.Elapsed), PulseTimerHandler);
            }

            // Sets the icon's active and acknowledged flags from the initial Status and State
            // before any Update arrives; it reads only those two, so it can run before
            // Criticalness is built.
            UpdateAlarmIcon();

            // Properites

            _alarmCriticalness = new Criticalness(Priority, State, Status);

            // Pairs the item name with the trip time; unlike Criticalness, no setter rebuilds it,
            // so a later TripTicks change leaves this key as first built.
            _alarmGuidTimeKey = new GuidTimeKey(ItemFullName, TripTicks);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// ItemFullName
        /// </summary>
        public string ItemFullName => _alarmItem.ItemFullName;

        /// <summary>
        /// Id
        /// </summary>
        public ObjectId Id => _alarmItem.Id;

        /// <summary>
        /// Writes into the stored item, rebuilds Criticalness from the new triple, then notifies;
        /// Update does not copy Priority, so it keeps the value the item was created with unless
        /// this setter runs.
        /// </summary>
        public AlarmPriority Priority
        {
            get => _alarmItem.Priority;
            private set
            {
                _alarmItem.Priority = value;
                _alarmCriticalness = new Criticalness(Priority, State, Status);
                OnPropertyChanged(nameof(Priority));
            }
        }

        /// <summary>
        /// Besides rebuilding Criticalness, State decides what the acknowledge command allows and
        /// whether the pulse handler blinks, but only UpdateAlarmIcon moves the icon's acknowledged
        /// flag.
        /// </summary>
        public AlarmState State
        {
            get => _alarmItem.State;
            private set
            {
                _alarmItem.State = value;
                _alarmCriticalness = new Criticalness(Priority, State, Status);
                OnPropertyChanged(nameof(State));
            }
        }

        public AlarmStatus Status
        {
            get => _alarmItem.Status;
            private set
            {
                _alarmItem.Status = value;
                _alarmCriticalness = new Criticalness(Priority, State, Status);
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Drives the acknowledge, shelve and unshelve predicates and CheckUnshelve; it is not part
        /// of Criticalness, so no rebuild happens here.
        /// </summary>
        public AlarmShelve Shelve
        {
            get => _alarmItem.Shelve;
            private set
            {
                _alarmItem.Shelve = value;
                OnPropertyChanged(nameof(Shelve));
            }
        }

        /// <summary>
        /// Compared with DateTime.Now.Ticks in CheckUnshelve, so it is treated as local-time ticks
        /// in 100-nanosecond units.
        /// </summary>
        public long UnshelveTicks
        {
            get => _alarmItem.UnshelveTicks;
            private set
            {
                _alarmItem.UnshelveTicks = value;
                OnPropertyChanged(nameof(UnshelveTicks));
            }
        }

        public long TripTicks
        {
            get => _alarmItem.TripTicks;
            private set
            {
                _alarmItem.TripTicks = value;
                OnPropertyChanged(nameof(TripTicks));
            }
        }

        public string Location
        {
            get => _alarmItem.Location;
            private set
            {
                _alarmItem.Location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public string Source
        {
            get => _alarmItem.Source;
            private set
            {
                _alarmItem.Source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        public AlarmCondition Condition
        {
            get => _alarmItem.Condition;
            private set
            {
                _alarmItem.Condition = value;
                OnPropertyChanged(nameof(Condition));
            }
        }

        /// <summary>
        /// AlarmIconVisible
        /// </summary>
        public bool AlarmIconVisible
        {
            get => _alarmIconVisible;
            set
            {
                if (_alarmIconVisible != value)
                {
                    SetValue(ref _alarmIconVisible, value);
                }
            }
        }

        /// <summary>
        /// AlarmIcon
        /// </summary>
        public AlarmIconViewModel AlarmIcon
        {
            get => _alarmIcon;
            set
            {
                if (!ReferenceEquals(_alarmIcon, value))
                {
                    SetValue(ref _alarmIcon, value);
                }
            }
        }

        /// <summary>
        /// BlinkAllowed
        /// </summary>
        public static bool BlinkAllowed { get; set; }

        /// <summary>
        /// IsRemoved
        /// </summary>
        public bool IsRemoved
        {
            get => _isRemoved;
            // Any assignment, including false, sets the flag to true, so once marked the item
            // stays removed and PulseTimerHandler stops touching its icon.
            set => _isRemoved = true;
        }

        public string Message
        {
            get => _alarmItem.Message;
            private set
            {
                _alarmItem.Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string BackgroundColor
        {
            get => _alarmItem.BackgroundColor;
            private set
            {
                _alarmItem.BackgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string ForegroundColor
        {
            get => _alarmItem.ForegroundColor;
            private set
            {
                _alarmItem.ForegroundColor = value;
                OnPropertyChanged(nameof(ForegroundColor));
            }
        }

        /// <summary>
        /// Username
        /// </summary>
        public string Username => _alarmItem.Username;

        /// <summary>
        /// Returns the cached instance, so reading it costs nothing; freshness depends on the three
        /// setters above.
        /// </summary>
        public Criticalness AlarmCriticalness => _alarmCriticalness;

        public GuidTimeKey AlarmGuidTimeKey => _alarmGuidTimeKey;

        #endregion

        #region Public Command Properties

        /// <summary>
        /// AcknowledgeAlarmCommand
        /// </summary>
        public ICommand AcknowledgeAlarmCommand { get; private set; }

        /// <summary>
        /// AcknowledgePageCommand
        /// </summary>
        public ICommand AcknowledgePageCommand { get; private set; }

        /// <summary>
        /// ShelveAlarmCommand
        /// </summary>
        public ICommand ShelveAlarmCommand { get; private set; }

        /// <summary>
        /// UnshelveAlarmCommand
        /// </summary>
        public ICommand UnshelveAlarmCommand { get; private set; }

        /// <summary>
        /// ToAssociatedDisplayCommand
        /// </summary>
        public ICommand ToAssociatedDisplayCommand { get; private set; }

        /// <summary>
        /// Always enabled, because its predicate returns true unconditionally; the same holds for
        /// the tuning and trend commands below.
        /// </summary>
        public ICommand ShowFaceplateCommand { get; private set; }

        public ICommand ShowTuningCommand { get; private set; }

        public ICommand ShowTrendCommand { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="alarm"></param>
        public void Update(AlarmItem alarm)
        {
            // The State and Status setters each rebuild Criticalness, so an Update builds it
            // twice; Priority, Message, Location and the colours are not copied from alarm.
            State = alarm.State;

            Status = alarm.Status;

            Shelve = alarm.Shelve;

            UnshelveTicks = alarm.UnshelveTicks;

            // Has to follow the assignments above, since it reads the freshly copied State and
            // Status.
            UpdateAlarmIcon();
        }

        /// <summary>
        /// UpdateAlarmIcon
        /// </summary>
        public void UpdateAlarmIcon()
        {
            // Redundant assignments

            if (Status == AlarmStatus.Active)
            {
                // A Status other than Active or Inactive matches neither check and leaves IsActive
                // as it was.
                AlarmIcon.IsActive = true;
            }
            // Redundant else condition
            if (Status == AlarmStatus.Inactive)
            {
                AlarmIcon.IsActive = false;
            }
            // Redundant else condition
            if (State == AlarmState.Acknowledged)
            {
                // Likewise, a State other than Acknowledged or Unacknowledged leaves
                // IsAcknowledged unchanged.
                AlarmIcon.IsAcknowledged = true;
            }
            // Redundant else condition
            if (State == AlarmState.Unacknowledged)
            {
                AlarmIcon.IsAcknowledged = false;
            }
        }

        /// <summary>
        /// Acknowledge
        /// </summary>
        public void Acknowledge()
        {
            // Sends the request to the shared storage keyed by name and id; local State stays as
            // it is until Update delivers the stored result.
            AlarmStorageContext.Storage.Acknowledge(_alarmItem.ItemFullName, _alarmItem.Id);
        }

        /// <summary>
        /// ToShelve
        /// </summary>
        public void ToShelve(DateTime unshelveTime)
        {
            // Takes an absolute unshelve time rather than a duration; the shelve command turns its
            // minutes parameter into that time, and a null parameter converts to 0 minutes,
            // shelving until now.
            AlarmStorageContext.Storage.Shelve(_alarmItem.ItemFullName, _alarmItem.Id, unshelveTime);
        }

        /// <summary>
        /// ToUnshelve
        /// </summary>
        public void ToUnshelve()
        {
            AlarmStorageContext.Storage.Unshelve(_alarmItem.ItemFullName, _alarmItem.Id);
        }

        /// <summary>
        /// Unshelves only when the alarm is shelved and its unshelve time has been reached;
        /// otherwise does nothing.
        /// </summary>
        public void CheckUnshelve()
        {
            if (Shelve == AlarmShelve.Shelved)
            {
                // Example: if UnshelveTicks holds the ticks of 10:15 local time, a check at 10:14
                // does nothing and one at 10:15 or later calls ToUnshelve; since Shelve changes
                // only through Update, every check before that arrives sends another Unshelve.
                if (DateTime.Now.Ticks >= UnshelveTicks)
                {
                    ToUnshelve();
                }
            }
        }

        #endregion

        #region Private CanExecute/Execute Methods

        /// <summary>
        /// CanExecuteAcknowledgeAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CanExecuteAcknowledgeAlarmCommand(object e)
        {
            // NOTE: Only based on an unacknowledged state and normal shelve state.
            return State == AlarmState.Unacknowledged
                && Shelve == AlarmShelve.Unshelved;
        }

        /// <summary>
        /// ExecuteAcknowledgeAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteAcknowledgeAlarmCommand(object e)
        {
            Acknowledge();
        }

        /// <summary>
        /// CanExecuteShelveAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CanExecuteShelveAlarmCommand(object e)
        {
            // NOTE: Only based on a normal shelve state.
            return Shelve == AlarmShelve.Unshelved;
        }

        /// <summary>
        /// ExecuteShelveAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteShelveAlarmCommand(object e)
        {
            // Параметр команды — на сколько минут отложить сообщение.
            ToShelve(DateTime.Now.AddMinutes(Convert.ToDouble(e, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// CanExecuteUnshelveAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CanExecuteUnshelveAlarmCommand(object e)
        {
            // NOTE: Only based on a shelved shelve state.
            return Shelve == AlarmShelve.Shelved;
        }

        /// <summary>
        /// ExecuteUnshelveAlarmCommand
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteUnshelveAlarmCommand(object e)
        {
            // Reaches storage only; the local Shelve value flips when Update brings the new state
            // back.
            ToUnshelve();
        }

        /// <summary>
        /// CanExecuteToAssociatedDisplayCommand
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CanExecuteToAssociatedDisplayCommand(object e)
        {
            // NOTE: In order to disable this command, you would probably be
            //       updating the viewmodel, ending with OnPropertyChanged().
            return true;
        }

        /// <summary>
        /// ExecuteToAssociatedDisplayCommand
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteToAssociatedDisplayCommand(object e)
        {
        }

        private bool CanExecuteShowFaceplateCommand(object arg)
        {
            return true;
        }

        private void ExecuteShowFaceplateCommand(object obj)
        {
        }

        private bool CanExecuteShowTuningCommand(object arg)
        {
            return true;
        }

        private void ExecuteShowTuningCommand(object obj)
        {
        }

        private bool CanExecuteShowTrendCommand(object arg)
        {
            return true;
        }

        private void ExecuteShowTrendCommand(object obj)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs CheckUnshelve on each tick of whatever timer it is attached to; the constructor
        /// does not attach it.
        /// </summary>
        public void OneMinuteTimerHandler(object sender, ElapsedEventArgs e)
        {
            CheckUnshelve();
        }

        public void PulseTimerHandler(object sender, ElapsedEventArgs e)
        {
            // BlinkAllowed is static, so clearing it stops blinking for every item at once; a
            // removed item returns early and its icon keeps its last Blink value.
            if (!BlinkAllowed || IsRemoved)
            {
                return;
            }

            // Unacknowledged, unshelved alarms copy the shared phase from BaseViewModel.Blink, so
            // all of them blink in step.
            if (State == AlarmState.Unacknowledged && Shelve == AlarmShelve.Unshelved)
            {
                AlarmIcon.Blink = BaseViewModel.Blink;
            }
            else
            {
                // Acknowledged or shelved alarms get Blink set to true on every pulse, giving a
                // steady state instead of a toggling one.
                AlarmIcon.Blink = true;
            }
        }


        #endregion
    }
}
