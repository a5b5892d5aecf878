/*
 * Exposes an alarm group state to the indicator view. SetGroupState stores the latest
 * GroupIndicatorState and raises change notification for it and for HasAlarm, HasWarning and
 * IsUnacknowledged, which are all derived from it. Before the first call, all three flags are
 * false. ShowAlarmsCommand forwards a transition-to-alarms request through the events bus.
 */
using System.Windows.Input;
using Shared.MvvmHelpers;
using Trainer.Alarm.GroupState;
using Trainer.Alarm.Storage;
using Trainer.CustomEventArgs;
using Trainer.GroupIndicator.Interfaces;
using Trainer.Helpers;

namespace Trainer.GroupIndicator.ViewModels
{
    /// <summary>
    /// Групповой сигнализатор: есть ли авария и предупреждение и квитированы ли они.
    /// </summary>
    public class GroupIndicatorViewModel : ViewModelBase, IGroupIndicatorViewModel
    {
        private readonly GroupIndicatorModel _model;
        private readonly WeakEventsBus _eventsBus;
        /// <summary>
        /// Null until SetGroupState is called. Every derived flag uses null-conditional access, so
        /// null reads as no alarm, no warning and acknowledged.
        /// </summary>
        private GroupIndicatorState _groupState;

        /// <inheritdoc/>
        public GroupIndicatorState GroupState => _groupState;

        /// <summary>
        /// Есть активная авария.
        /// </summary>
        public bool HasAlarm => _groupState?.Alarm != null;

        /// <summary>
        /// Есть активное предупреждение.
        /// </summary>
        public bool HasWarning => _groupState?.Warning != null;

        /// <summary>
        /// Есть неквитированные аварии или предупреждения.
        /// </summary>
        public bool IsUnacknowledged => _groupState?.AlarmAckState == AlarmState.Unacknowledged
            || _groupState?.WarningAckState == AlarmState.Unacknowledged;

        /// <summary>
        /// Сигнализатор ПИД-регулятора.
        /// </summary>
        public bool IsPidIndicator => _model.IsPidIndicator;

        /// <summary>
        /// Показать журнал тревог.
        /// </summary>
        public ICommand ShowAlarmsCommand { get; }

        public GroupIndicatorViewModel(GroupIndicatorModel model, WeakEventsBus eventsBus)
        {
            _model = model;
            _eventsBus = eventsBus;
            // The command is enabled only when a bus exists and TransitionToAlarmsEventHandler has
            // a subscriber. Executing it invokes that handler with this view model as the sender.
            ShowAlarmsCommand = new ViewCommand(
                _ => _eventsBus.TransitionToAlarmsEventHandler(this, new TransitionToAlarmsEventArgs()),
                _ => _eventsBus?.TransitionToAlarmsEventHandler != null);
        }

        /// <inheritdoc/>
        public void SetGroupState(GroupIndicatorState state)
        {
            // The derived flags have no setters, so their notifications must be raised here
            // whenever the state is replaced; IsPidIndicator comes from the model and is not
            // notified.
            _groupState = state;
            OnPropertyChanged(nameof(GroupState));
            OnPropertyChanged(nameof(HasAlarm));
            OnPropertyChanged(nameof(HasWarning));
            OnPropertyChanged(nameof(IsUnacknowledged));
        }
    }
}
