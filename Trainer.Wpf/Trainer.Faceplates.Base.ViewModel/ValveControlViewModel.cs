/*
 * Holds the valve faceplate logic shared by the derived classes: a derived class creates its
 * bindings and calls InitValve, which in the viewer subscribes to reads and otherwise just shows
 * the Closed state. A PV read is turned into an open, closed or intermediate state by
 * StateProcessing and is either written to STT or shown directly, and an STT read sets
 * CurrentState. Commands are read and written either as three bits, when all three are bound, or
 * as an MV value at the scale edges or middle. Mode reads update the selected remote mode and
 * redraw state and command, since detach mode replaces both.
 */
using System;
using System.Linq;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Shared.Utils;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.MessageInfo;
using Trainer.Faceplates.MessageInfo.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;
using Trainer.Model.ViewModel;
using Trainer.UserTasksEngine.AmbientContext;

namespace Trainer.Faceplates.Base.ViewModel
{
    /// <summary>
    /// Общая часть фейсплейтов клапанов ElectroValve01, RegValve01/02 и CustomValve01: состояние (STT) по положению PV
    /// и пределам открытия/закрытия, команды битами CmdOn/CmdOff/CmdStop или значением MV,
    /// режимы РУЧН./АВТО и Дист./Местный/Откл.
    /// </summary>
    public abstract class ValveControlViewModel : BaseControlProcessViewModel
    {
        /// <summary>
        /// Initial display values; ResetState restores the same ones.
        /// </summary>
        private ValveStates _currentState = ValveStates.Intermediate;
        private Color _currentStateColor = Colors.Transparent;
        private string _currentStateText = string.Empty;
        private Color _currentStateTextColor = Colors.Black;

        protected ValveControlViewModel(BaseControlProcess model, WeakEventsBus eventsBus, ModeMessages modeMessages, ValveCommandMessages valveCommandMessages)
            : base(model, eventsBus)
        {
            ModeMessages = new ModeMessagesViewModel(modeMessages);
            ValveCommandMessages = new ValveCommandMessagesViewModel(valveCommandMessages);
            // CASMode is dropped from the inherited mode list for every valve faceplate.
            ModeItems.Remove(CASMode);
        }

        #region Properties
        public TagBindingViewModel STTBinding { get; protected set; }
        public TagBindingViewModel CmdOnBinding { get; protected set; }
        public TagBindingViewModel CmdOffBinding { get; protected set; }
        public TagBindingViewModel CmdStopBinding { get; protected set; }

        /// <summary>
        /// Заданное состояние (Set); у клапанов без такой привязки остаётся пустой.
        /// </summary>
        public TagBindingViewModel SetBinding { get; protected set; } = TagBindingViewModel.Empty;

        public ModeMessagesViewModel ModeMessages { get; }
        public ValveCommandMessagesViewModel ValveCommandMessages { get; }

        public abstract double CloseLimit { get; set; }
        public abstract double OpenLimit { get; set; }
        public abstract bool IsEnabledCloseLimit { get; set; }
        public abstract bool IsEnabledOpenLimit { get; set; }

        public ValveStates CurrentState
        {
            get => _currentState;
            set
            {
                // Always goes through SwitchValveState, so colors and texts are recomputed even
                // when the same state is assigned again, as RModeReadedHandler does.
                SwitchValveState(value);
            }
        }

        public Color CurrentStateColor
        {
            get => _currentStateColor;
            private set => SetValue(ref _currentStateColor, value);
        }

        public string CurrentStateText
        {
            get => _currentStateText;
            private set => SetValue(ref _currentStateText, value);
        }

        public Color CurrentStateTextColor
        {
            get => _currentStateTextColor;
            private set => SetValue(ref _currentStateTextColor, value);
        }

        /// <summary>
        /// Команда задаётся значением MV (максимум - открыть, минимум - закрыть, середина шкалы - стоп).
        /// У регулирующих клапанов MV - положение, и команда задаётся только битами.
        /// </summary>
        protected virtual bool IsCommandByMV => true;

        protected virtual string DetachedStateText => DetachMode.Text;

        protected virtual Color DetachedStateTextColor => Colors.Black;

        /// <summary>
        /// All three bits must be bound; with any one missing, command bits are neither read nor
        /// written.
        /// </summary>
        private bool HasCmdBindings => CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet;
        #endregion

        protected abstract Color GetStateColor(ValveStates state);

        protected virtual string GetStateText(ValveStates state) => string.Empty;

        protected virtual Color GetStateTextColor(ValveStates state) => Colors.Black;

        /// <summary>
        /// Подписать привязки клапана; вызывается наследником после их создания.
        /// </summary>
        protected void InitValve()
        {
            if (BaseViewModel.UsedInViewer)
            {
                if (PVBinding.IsSet)
                {
                    PVBinding.ValueReaded += PVReadedHandler;
                }
                // STT is registered for writing only when PV is bound, because then
                // PVReadedHandler writes the derived state to STT. Its reads set CurrentState from
                // the integer code.
                RegisterBinding(STTBinding, PVBinding.IsSet, (sender, args) => CurrentState = (ValveStates)args.ToInt());
                if (HasCmdBindings)
                {
                    // Bits take priority: MV is then not read for the command, though
                    // WriteValveCommand may still write it.
                    RegisterBinding(CmdOnBinding, true, CmdReadedHandler);
                    RegisterBinding(CmdOffBinding, true, CmdReadedHandler);
                    RegisterBinding(CmdStopBinding, true, CmdReadedHandler);
                }
                else if (IsCommandByMV && MVBinding.IsSet)
                {
                    MVBinding.ValueReaded += MVReadedHandler;
                }
                // The Set state only colors the command and is never written.
                RegisterBinding(SetBinding, false, (sender, args) => SwitchValveColor((ValveStates)args.ToInt()));
                RegisterBinding(RModeBinding, true, RModeReadedHandler);
            }
            else
            {
                // Outside the viewer the faceplate previews as closed.
                SwitchValveState(ValveStates.Closed);
            }
        }

        public override void WriteValveCommand(ValveCommands command)
        {
            // NoCommand is ignored and leaves CurrentCommand unchanged.
            if (command == ValveCommands.NoCommand)
            {
                return;
            }
            CurrentCommand = command;
            if (IsCommandByMV && MVBinding.IsSet)
            {
                var scale = MVBinding.Scale;
                // Open writes the scale maximum, Close the minimum and any other command the
                // middle. Example: scale 20..80 gives (80 − 20) / 2 + 20 = 50 for Stop.
                WriteValue(MVBinding, command == ValveCommands.Open ? scale.Maximum
                    : command == ValveCommands.Close ? scale.Minimum
                    : (scale.Maximum - scale.Minimum) / 2 + scale.Minimum);
            }
            // Any command other than Open or Close maps to the stop bit.
            var commandBinding = command == ValveCommands.Open ? CmdOnBinding : command == ValveCommands.Close ? CmdOffBinding : CmdStopBinding;
            if (HasCmdBindings)
            {
                // The other two bits are cleared before the chosen one is set to 1, so the final
                // pattern has exactly one bit set, the only pattern CmdReadedHandler turns into a
                // command. MV and bits are both written when both paths are available.
                foreach (var binding in new[] { CmdOnBinding, CmdOffBinding, CmdStopBinding }.Where(e => e != commandBinding))
                {
                    WriteValue(binding, 0);
                }
                WriteValue(commandBinding, 1);
            }
            if (IsEnabledAlarmsLog)
            {
                // The logged binding is MV when the command went through MV, otherwise the command
                // bit.
                AddMessage(ControlCommandTypes.CommandChange, command, DateTime.Now.Ticks, IsCommandByMV && MVBinding.IsSet ? MVBinding : commandBinding);
            }
        }

        protected override void AddMessage(ControlCommandTypes controlCommandType, IComparable value, long tripTicks, TagBindingViewModel binding)
        {
            if (controlCommandType == ControlCommandTypes.ModeChange)
            {
                // Mode changes are styled by the mode messages and every other type by the valve
                // command messages; both paths also record a user action in the current task.
                AddConfiguredMessage(tripTicks, binding, message => ModeMessages.MessageConfigure(message, this), ModeMessages.GetUserAction(this));
            }
            else
            {
                AddConfiguredMessage(tripTicks, binding, message => ValveCommandMessages.MessageConfigure(message, this), ValveCommandMessages.GetUserAction(this));
            }
        }

        public override void InitActions()
        {
            // Records the starting mode and command as init entries; TasksContext drops them when
            // no task is running.
            TasksContext.Instance.AddUserAction(ItemFullName, ModeMessages.GetInitUserAction(this));
            TasksContext.Instance.AddUserAction(ItemFullName, ValveCommandMessages.GetInitUserAction(this));
        }

        public override void ResetState()
        {
            base.ResetState();
            _currentState = ValveStates.Intermediate;
            CurrentStateColor = Colors.Transparent;
            CurrentStateText = string.Empty;
            CurrentStateTextColor = Colors.Black;
        }

        protected override void ExecuteChangeModeCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                ChangeMode = new ValveChangeModeViewModel(this);
            }
        }

        protected override void SwitchValveCommand(ValveCommands processingCommand)
        {
            // Base appearance first, then detach mode overrides the command color and text.
            base.SwitchValveCommand(processingCommand);
            if (IsDetachModeSelected)
            {
                CurrentCommandColor = DetachCommandColor;
                CurrentCommandText = DetachedStateText;
            }
        }

        private void SwitchValveState(ValveStates state)
        {
            // The state is stored even in detach mode, so it can be redrawn once the mode changes.
            SetValue(ref _currentState, state, nameof(CurrentState));
            if (IsDetachModeSelected)
            {
                CurrentStateColor = DetachCommandColor;
                CurrentStateText = DetachedStateText;
                CurrentStateTextColor = DetachedStateTextColor;
            }
            else
            {
                CurrentStateColor = GetStateColor(state);
                CurrentStateText = GetStateText(state);
                CurrentStateTextColor = GetStateTextColor(state);
            }
        }

        /// <summary>
        /// Цвет команды по заданному состоянию (Set).
        /// </summary>
        private void SwitchValveColor(ValveStates state)
        {
            if (!IsDetachModeSelected)
            {
                // Closed maps to the close color, Opened to the open color and anything else to
                // the stop color; in detach mode the command color is left alone.
                CurrentCommandColor = state == ValveStates.Closed ? CloseCommandColor : state == ValveStates.Opened ? OpenCommandColor : StopCommandColor;
            }
        }

        /// <summary>
        /// Состояние клапана по положению: открыт/закрыт за пределами OpenLimit/CloseLimit
        /// (без пределов - на краю шкалы), иначе промежуточное.
        /// </summary>
        private ValveStates StateProcessing(double pv)
        {
            // Midpoint of the two limits, used even when they are disabled. Example: CloseLimit 5
            // and OpenLimit 95 give 50.
            var internalTraverse = (OpenLimit - CloseLimit) / 2 + CloseLimit;
            // With the open limit enabled, pv 96 is Opened against 95. Without it, pv must be
            // above the midpoint and close to the PV scale maximum. Opened is checked first, so it
            // wins if both tests pass.
            if (IsEnabledOpenLimit ? pv >= OpenLimit : pv > internalTraverse && pv.AreClose(PVBinding.Scale.Maximum))
            {
                return ValveStates.Opened;
            }
            // Same for closing, e.g. pv 3 is Closed against an enabled CloseLimit of 5. With the
            // limit disabled, pv must be below the midpoint and close to the scale minimum.
            if (IsEnabledCloseLimit ? pv <= CloseLimit : pv < internalTraverse && pv.AreClose(PVBinding.Scale.Minimum))
            {
                return ValveStates.Closed;
            }
            return ValveStates.Intermediate;
        }

        private void PVReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var state = StateProcessing(args.ToDouble());
            if (STTBinding.IsSet)
            {
                // With STT bound, the derived state goes to the tag and CurrentState follows from
                // the STT read handler; otherwise it is shown at once.
                WriteValue(STTBinding, (int)state);
            }
            else
            {
                CurrentState = state;
            }
        }

        private void MVReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var mv = args.ToDouble();
            var scale = MVBinding.Scale;
            var middle = (scale.Maximum - scale.Minimum) / 2 + scale.Minimum;
            // Stop is tested first. Example: scale 0..100 gives Stop for 50, Open for 100, Close
            // for 0 and NoCommand for 30.
            CurrentCommand = mv.AreClose(middle) ? ValveCommands.Stop
                : mv > middle && mv.AreClose(scale.Maximum) ? ValveCommands.Open
                : mv < middle && mv.AreClose(scale.Minimum) ? ValveCommands.Close
                : ValveCommands.NoCommand;
        }

        private void CmdReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // All three current values are read rather than the event's value, since a command
            // depends on the whole bit set. Exactly one set bit gives its command; none or several
            // give NoCommand.
            var cmdOn = CmdOnBinding.ToInt() > 0;
            var cmdOff = CmdOffBinding.ToInt() > 0;
            var cmdStop = CmdStopBinding.ToInt() > 0;
            CurrentCommand = cmdOn && !cmdOff && !cmdStop ? ValveCommands.Open
                : cmdOff && !cmdOn && !cmdStop ? ValveCommands.Close
                : cmdStop && !cmdOn && !cmdOff ? ValveCommands.Stop
                : ValveCommands.NoCommand;
        }

        private void RModeReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var code = args.ToInt();
            // An unknown code is ignored and the selected mode stays as it was.
            var mode = RModeItems.FirstOrDefault(e => e.Code == code);
            if (mode != null)
            {
                // Assigns the field rather than the property, and raises the dependent mode flags
                // by hand.
                SetValue(ref _selectedRMode, mode, nameof(SelectedRMode));
                OnPropertyChanged(nameof(IsRemoteModeSelected));
                OnPropertyChanged(nameof(IsLocalModeSelected));
                OnPropertyChanged(nameof(IsDetachModeSelected));
                OnPropertyChanged(nameof(IsManModeSelected));
                OnPropertyChanged(nameof(IsAutoModeSelected));
                // Detach mode replaces the state and command appearance, so both are redrawn with
                // their current values.
                SwitchValveState(CurrentState);
                SwitchValveCommand(CurrentCommand);
            }
        }
    }
}
