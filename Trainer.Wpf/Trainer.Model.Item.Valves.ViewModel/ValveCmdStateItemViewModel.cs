/*
 * Drives a valve element's two colours from up to three bindings: the main binding (position) sets
 * the body state colour, MV sets the actuator command colour, and RMode chooses the control mode.
 * Colours, limits and source paths live in ValveCmdStateItem, and this class only forwards them
 * and raises notifications. In the viewer, the constructor registers reads for the bindings that
 * are set and subscribes the handlers. Detach mode paints both colours with DetachCommandColor,
 * and leaving detach recomputes both from the current binding values.
 */
using System;
using System.Windows.Media;

using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;

using Shared.Utils;

using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.Valves;

namespace Trainer.Model.Item.Valves.ViewModel
{
    /// <summary>
    /// Модель представления задвижки на форме: цвет корпуса по состоянию (положение против концевых границ),
    /// цвет привода по команде (MV), в режиме «Отключен» оба — цвет отключения. Щелчок открывает контрольную панель.
    /// </summary>
    public class ValveCmdStateItemViewModel : FormItemViewModel
    {
        private readonly ValveCmdStateItem _valveItem;
        protected TextDiscreteStateViewModel _selectedRMode;
        protected ValveStates _currentState;
        private Color _currentStateColor;
        private Color _currentCommandColor;

        public ValveCmdStateItemViewModel(ValveCmdStateItem valveItem) : base(valveItem)
        {
            _valveItem = valveItem ?? throw new ArgumentNullException(nameof(valveItem));
            // The Subscribe callback writes a newly chosen source path back into the model through
            // MVSource, and RModeSource does the same below.
            MVBinding = new TagBindingViewModel(MVSource).Subscribe(source => MVSource = source);
            RModeBinding = new TagBindingViewModel(RModeSource).Subscribe(source => RModeSource = source);
            // Initial mode, state and colours are written to the fields directly, so no
            // notifications are raised during construction.
            _selectedRMode = RemoteMode;
            _currentState = ValveStates.Closed;
            _currentStateColor = ClosedColor;
            _currentCommandColor = StopCommandColor;

            // In the editor nothing is read. In the viewer a read is registered only for a binding
            // that has a source set.
            if (UsedInViewer)
            {
                if (MVBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(MVBinding.CurrentBinding);
                    MVBinding.ValueReaded += MVBindingReadedHandler;
                }
                if (RModeBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(RModeBinding.CurrentBinding);
                    RModeBinding.ValueReaded += RModeBindingReadedHandler;
                }
            }
        }

        public Color ClosedColor { get => _valveItem.ClosedColor; set { _valveItem.ClosedColor = value; OnPropertyChanged(nameof(ClosedColor)); } }
        public Color IntermediateColor { get => _valveItem.IntermediateColor; set { _valveItem.IntermediateColor = value; OnPropertyChanged(nameof(IntermediateColor)); } }
        public Color OpenedColor { get => _valveItem.OpenedColor; set { _valveItem.OpenedColor = value; OnPropertyChanged(nameof(OpenedColor)); } }
        public Color OpenCommandColor { get => _valveItem.OpenCommandColor; set { _valveItem.OpenCommandColor = value; OnPropertyChanged(nameof(OpenCommandColor)); } }
        public Color CloseCommandColor { get => _valveItem.CloseCommandColor; set { _valveItem.CloseCommandColor = value; OnPropertyChanged(nameof(CloseCommandColor)); } }
        public Color StopCommandColor { get => _valveItem.StopCommandColor; set { _valveItem.StopCommandColor = value; OnPropertyChanged(nameof(StopCommandColor)); } }
        public Color DetachCommandColor { get => _valveItem.DetachCommandColor; set { _valveItem.DetachCommandColor = value; OnPropertyChanged(nameof(DetachCommandColor)); } }
        public double CloseLimit { get => _valveItem.CloseLimit; set { _valveItem.CloseLimit = value; OnPropertyChanged(nameof(CloseLimit)); } }
        public double OpenLimit { get => _valveItem.OpenLimit; set { _valveItem.OpenLimit = value; OnPropertyChanged(nameof(OpenLimit)); } }
        public bool IsEnabledCloseLimit { get => _valveItem.IsEnabledCloseLimit; set { _valveItem.IsEnabledCloseLimit = value; OnPropertyChanged(nameof(IsEnabledCloseLimit)); } }
        public bool IsEnabledOpenLimit { get => _valveItem.IsEnabledOpenLimit; set { _valveItem.IsEnabledOpenLimit = value; OnPropertyChanged(nameof(IsEnabledOpenLimit)); } }

        public string MVSource { get => _valveItem.MVSource; set { _valveItem.MVSource = value; OnPropertyChanged(nameof(MVSource)); } }
        public string RModeSource { get => _valveItem.RModeSource; set { _valveItem.RModeSource = value; OnPropertyChanged(nameof(RModeSource)); } }

        public TagBindingViewModel MVBinding { get; set; }
        public TagBindingViewModel RModeBinding { get; set; }

        public TextDiscreteStateViewModel RemoteMode => _valveItem.RemoteMode.ViewModel;
        public TextDiscreteStateViewModel LocalMode => _valveItem.LocalMode.ViewModel;
        public TextDiscreteStateViewModel DetachMode => _valveItem.DetachMode.ViewModel;

        public bool IsRemoteModeSelected => _selectedRMode == RemoteMode;
        public bool IsLocalModeSelected => _selectedRMode == LocalMode;
        public bool IsDetachModeSelected => _selectedRMode == DetachMode;

        /// <summary>
        /// Режим управления (по привязке RMode).
        /// </summary>
        public virtual TextDiscreteStateViewModel SelectedRMode
        {
            get => _selectedRMode;
            set
            {
                // Writing the mode that is already selected does nothing, so repeated RMode
                // readings with the same code cost nothing.
                if (value != _selectedRMode)
                {
                    SetValue(ref _selectedRMode, value, nameof(SelectedRMode));
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));
                    // While detached, both colours stay frozen, because SwitchValveState and
                    // SwitchValveCommand skip their colour updates in this mode.
                    if (IsDetachModeSelected)
                    {
                        CurrentStateColor = DetachCommandColor;
                        CurrentCommandColor = DetachCommandColor;
                    }
                    else
                    {
                        // On leaving detach, both colours are recalculated from the bindings'
                        // current values, since readings taken while detached did not change them.
                        InitState();
                        InitCommand();
                    }
                }
            }
        }

        /// <summary>
        /// Состояние задвижки.
        /// </summary>
        public ValveStates CurrentState
        {
            get => _currentState;
            set => SwitchValveState(value);
        }

        public Color CurrentStateColor
        {
            get => _currentStateColor;
            set => SetValue(ref _currentStateColor, value);
        }

        public Color CurrentCommandColor
        {
            get => _currentCommandColor;
            set => SetValue(ref _currentCommandColor, value);
        }

        public override void ResetState()
        {
            base.ResetState();
            // The mode is reset first, so the detach guard is already off when the state and
            // command colours are set.
            SelectedRMode = RemoteMode;
            SwitchValveState(ValveStates.Closed);
            SwitchValveCommand(ValveCommands.NoCommand);
        }

        /// <summary>
        /// Состояние по текущему положению (тренажёр).
        /// </summary>
        protected virtual void InitState()
        {
            // Needs the viewer and a set main binding. Otherwise the current colours are kept.
            if (UsedInViewer && MainBinding.IsSet)
            {
                SwitchValveState(StateProcessing(MainBinding.ToDouble()));
            }
        }

        /// <summary>
        /// Команда по текущему значению MV (тренажёр).
        /// </summary>
        protected void InitCommand()
        {
            if (UsedInViewer && MVBinding.IsSet)
            {
                SwitchValveCommand(CommandProcessing(MVBinding.ToDouble()));
            }
        }

        protected virtual void SwitchValveState(ValveStates processingState)
        {
            // The state itself is updated even in detach mode. Only the colour update is guarded.
            SetValue(ref _currentState, processingState, nameof(CurrentState));
            if (!IsDetachModeSelected)
            {
                // Every state other than Closed and Opened falls back to IntermediateColor.
                CurrentStateColor = processingState switch
                {
                    ValveStates.Closed => ClosedColor,
                    ValveStates.Opened => OpenedColor,
                    _ => IntermediateColor,
                };
            }
        }

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            SwitchValveState(StateProcessing(args.ToDouble()));
        }

        protected virtual void MVBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            SwitchValveCommand(CommandProcessing(args.ToDouble()));
        }

        private void RModeBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Modes are checked in the order Remote, Local, Detach, and only enabled ones can
            // match. The first match wins, and an unknown code leaves the mode unchanged.
            int code = args.ToInt();
            foreach (TextDiscreteStateViewModel mode in new[] { RemoteMode, LocalMode, DetachMode })
            {
                if (mode.IsEnabled && mode.Code == code)
                {
                    SelectedRMode = mode;
                    return;
                }
            }
        }

        private void SwitchValveCommand(ValveCommands processingCommand)
        {
            if (!IsDetachModeSelected)
            {
                // Stop and NoCommand both give StopCommandColor.
                CurrentCommandColor = processingCommand switch
                {
                    ValveCommands.Open => OpenCommandColor,
                    ValveCommands.Close => CloseCommandColor,
                    _ => StopCommandColor,
                };
            }
        }

        /// <summary>
        /// Состояние по положению: за включённой концевой границей (или на краю шкалы) — открыт/закрыт, иначе промежуточное.
        /// </summary>
        private ValveStates StateProcessing(double pv)
        {
            // Example: CloseLimit 2 and OpenLimit 98 give middle = 96 / 2 + 2 = 50. With the open
            // limit enabled, pv 98 is Opened and pv 97.9 is not. With it disabled, Opened needs pv
            // above 50 and close to the scale maximum, so on a 0–100 scale pv 100 is Opened and pv
            // 99 is Intermediate. The middle comes from the limits even when they are disabled.
            double middle = (OpenLimit - CloseLimit) / 2 + CloseLimit;
            if (IsEnabledOpenLimit ? pv >= OpenLimit : pv > middle && DoubleUtil.AreClose(pv, MainBinding.Scale.Maximum))
            {
                return ValveStates.Opened;
            }
            // Opened is tested first, so if both limits are enabled and overlap, Opened wins. With
            // the close limit enabled, pv 2 or less is Closed.
            if (IsEnabledCloseLimit ? pv <= CloseLimit : pv < middle && DoubleUtil.AreClose(pv, MainBinding.Scale.Minimum))
            {
                return ValveStates.Closed;
            }
            return ValveStates.Intermediate;
        }

        /// <summary>
        /// Команда по MV: середина шкалы — стоп, максимум — открыть, минимум — закрыть.
        /// </summary>
        private ValveCommands CommandProcessing(double mv)
        {
            // Example: MV scale 0–100 gives middle 50. Then mv 50 is Stop, 100 is Open, 0 is Close
            // and 30 is NoCommand. On a zero-width scale the middle equals both ends, and the
            // first test returns Stop.
            double middle = (MVBinding.Scale.Maximum - MVBinding.Scale.Minimum) / 2 + MVBinding.Scale.Minimum;
            if (DoubleUtil.AreClose(mv, middle))
            {
                return ValveCommands.Stop;
            }
            if (mv > middle && DoubleUtil.AreClose(mv, MVBinding.Scale.Maximum))
            {
                return ValveCommands.Open;
            }
            if (mv < middle && DoubleUtil.AreClose(mv, MVBinding.Scale.Minimum))
            {
                return ValveCommands.Close;
            }
            return ValveCommands.NoCommand;
        }
    }
}
