/*
 * Shared view model for pump-like faceplates. A derived class creates the STT, CmdSet and Alarm
 * bindings and then calls InitPump, which registers them. Incoming tag values then update
 * CurrentState, CurrentCommand and HasAlarmSignal. Each state change also recomputes IsWorking and
 * asks the derived class for the state colour. Commands flow the other way through
 * WriteValveCommand, which writes the numeric command code to CmdSet and, when alarm logging is
 * on, adds a log message configured from either the mode settings or the pump command settings.
 */
using System;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.MessageInfo;
using Trainer.Faceplates.MessageInfo.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;
using Trainer.UserTasksEngine.AmbientContext;

namespace Trainer.Faceplates.Base.ViewModel
{
    /// <summary>
    /// Общая часть фейсплейтов насосов, АВО и жалюзи (Pump01/02, AVO01, Louvers01): состояние по STT
    /// (1 - работает/открыто), команда пуск/стоп/нет команды в CmdSet (код <see cref="ValveCommands"/>),
    /// сигнал аварии Alarm, режимы РУЧН./АВТО.
    /// </summary>
    public abstract class PumpControlViewModel : BaseControlProcessViewModel
    {
        private ValveStates _currentState = ValveStates.Closed;
        private Color _currentStateColor = Colors.Transparent;
        private bool _hasAlarmSignal;

        protected PumpControlViewModel(BaseControlProcess model, WeakEventsBus eventsBus, ModeMessages modeMessages, PumpCommandMessages pumpCommandMessages)
            : base(model, eventsBus)
        {
            ModeMessages = new ModeMessagesViewModel(modeMessages);
            PumpCommandMessages = new PumpCommandMessagesViewModel(pumpCommandMessages);
        }

        #region Properties
        public TagBindingViewModel STTBinding { get; protected set; }
        public TagBindingViewModel CmdSetBinding { get; protected set; }
        public TagBindingViewModel AlarmBinding { get; protected set; }

        public ModeMessagesViewModel ModeMessages { get; }
        public PumpCommandMessagesViewModel PumpCommandMessages { get; }

        public ValveStates CurrentState
        {
            get => _currentState;
            private set
            {
                // The IsWorking notification and the colour refresh come after the value is
                // stored, so listeners read the new state.
                SetValue(ref _currentState, value);
                OnPropertyChanged(nameof(IsWorking));
                CurrentStateColor = GetStateColor(IsWorking);
            }
        }

        /// <summary>
        /// Работает (открыто): STT = 1.
        /// </summary>
        public bool IsWorking => CurrentState == ValveStates.Opened;

        public Color CurrentStateColor
        {
            get => _currentStateColor;
            private set => SetValue(ref _currentStateColor, value);
        }

        /// <summary>
        /// Сигнал аварии (Alarm) отличен от нуля.
        /// </summary>
        public bool HasAlarmSignal
        {
            get => _hasAlarmSignal;
            private set => SetValue(ref _hasAlarmSignal, value);
        }
        #endregion

        /// <summary>
        /// Derived classes choose the colour for the working and stopped cases; it may read fields
        /// they assign before calling InitPump.
        /// </summary>
        protected abstract Color GetStateColor(bool isWorking);

        /// <summary>
        /// Подписать привязки; вызывается наследником после их создания.
        /// </summary>
        protected void InitPump()
        {
            // STT is cast directly to the ValveStates enum. The second argument is true only for
            // the command binding, whose code becomes CurrentCommand.
            RegisterBinding(STTBinding, false, (sender, args) => CurrentState = (ValveStates)args.ToInt());
            RegisterBinding(CmdSetBinding, true, (sender, args) => CurrentCommand = (ValveCommands)args.ToInt());
            // Any non-zero value counts as an alarm, so 2 sets HasAlarmSignal just like 1, and
            // only 0 clears it.
            RegisterBinding(AlarmBinding, false, (sender, args) => HasAlarmSignal = args.ToInt() != 0);
            // Setting Closed here produces the initial colour before any STT value has arrived.
            CurrentState = ValveStates.Closed;
        }

        public override void WriteValveCommand(ValveCommands command)
        {
            // The local command is updated before the write, so the faceplate shows the new
            // command before CmdSet reports back. The enum goes out as its integer code.
            CurrentCommand = command;
            WriteValue(CmdSetBinding, (int)command);
            if (IsEnabledAlarmsLog)
            {
                // The log entry is stamped with the current local time in ticks.
                AddMessage(ControlCommandTypes.CommandChange, command, DateTime.Now.Ticks, CmdSetBinding);
            }
        }

        protected override void AddMessage(ControlCommandTypes controlCommandType, IComparable value, long tripTicks, TagBindingViewModel binding)
        {
            // Only mode changes use the mode-message settings. Every other command type, including
            // command changes, is configured from the pump command messages.
            if (controlCommandType == ControlCommandTypes.ModeChange)
            {
                AddConfiguredMessage(tripTicks, binding, message => ModeMessages.MessageConfigure(message, this), ModeMessages.GetUserAction(this));
            }
            else
            {
                AddConfiguredMessage(tripTicks, binding, message => PumpCommandMessages.MessageConfigure(message, this), PumpCommandMessages.GetUserAction(this));
            }
        }

        public override void InitActions()
        {
            // Both message sets register their initial user action under the same full item name.
            TasksContext.Instance.AddUserAction(ItemFullName, ModeMessages.GetInitUserAction(this));
            TasksContext.Instance.AddUserAction(ItemFullName, PumpCommandMessages.GetInitUserAction(this));
        }

        public override void ResetState()
        {
            // After the base reset, the state returns to Closed, which also refreshes IsWorking
            // and the colour. The alarm flag is then cleared.
            base.ResetState();
            CurrentState = ValveStates.Closed;
            HasAlarmSignal = false;
        }
    }
}
