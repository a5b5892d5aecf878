/*
 * Shows a valve's position and current command on a faceplate and writes operator commands back to
 * process tags, keeping every configuration setting in the wrapped ElectroValve02Control model.
 * Most public properties pass straight through to that model, and each tag source string gets a
 * TagBindingViewModel whose subscription writes edited sources back into the model. In the viewer,
 * the constructor registers read and write bindings and attaches handlers. A process value read is
 * turned into a state and written to the STT tag, and reading STT back is what updates the shown
 * state. The command comes either from one analog MV tag or from a complete trio of discrete
 * On/Off/Stop tags. The remote/local/detach selection read from the RMode tag decides whether live
 * state and command are shown or the detached text replaces both.
 */
using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using System;
using System.Windows.Media;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.Faceplates.MessageInfo.ViewModel;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Model.Valves;
using Shared.Utils;
using Trainer.UserTasksEngine.AmbientContext;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.ElectroValve02.ViewModel
{
    public sealed class ElectroValve02ControlViewModel : BaseControlProcessViewModel
    {
        #region Fields
        
        /// <summary>
        /// The wrapped model that holds the persisted settings. Every configuration property below
        /// reads and writes it directly, and GetModel returns it, while this class keeps only
        /// runtime display state in its own fields.
        /// </summary>
        private readonly ElectroValve02Control _ev;
        /// <summary>
        /// Starts as Intermediate. The CurrentState setter ignores equal values, so InitState calls
        /// SwitchValveState directly to paint the first state even when it matches this default.
        /// </summary>
        private ValveStates _currentState = ValveStates.Intermediate;
        private Color _currentStateColor = Colors.Transparent;
        private string _currentStateText = string.Empty;
        private Color _currentStateTextColor = Colors.Black;
        private Color _currentCommandTextColor = Colors.Black;
        /// <summary>
        /// The error flags are fed by the ErrorClose and ErrorOpen tags and become true only when
        /// the tag reads exactly 1. A value of 2 or -1 clears them just as 0 does.
        /// </summary>
        private bool _hasErrorClose;
        private bool _hasErrorOpen;
        #endregion

        #region	Properties
        //Binding
        public TagBindingViewModel STTBinding { get; set; }

        //Source
        public string STTSource
        {
            // This and the following configuration properties read from the model and write to it,
            // then raise a change notification under their own name. No setter compares against
            // the old value, so assigning an equal value still notifies.
            get
            {
                return _ev.STTSource;
            }
            set
            {
                _ev.STTSource = value;
                OnPropertyChanged(nameof(STTSource));
            }
        }

        //Colors
        public Color ClosedColor
        {
            get
            {
                return _ev.ClosedColor;
            }
            set
            {
                _ev.ClosedColor = value;
                OnPropertyChanged(nameof(ClosedColor));
            }
        }
        public Color IntermediateColor
        {
            get
            {
                return _ev.IntermediateColor;
            }
            set
            {
                _ev.IntermediateColor = value;
                OnPropertyChanged(nameof(IntermediateColor));
            }
        }
        public Color OpenedColor
        {
            get
            {
                return _ev.OpenedColor;
            }
            set
            {
                _ev.OpenedColor = value;
                OnPropertyChanged(nameof(OpenedColor));
            }
        }
        public Color ClosedTextColor
        {
            get
            {
                return _ev.ClosedTextColor;
            }
            set
            {
                _ev.ClosedTextColor = value;
                OnPropertyChanged(nameof(ClosedTextColor));
            }
        }
        public Color IntermediateTextColor
        {
            get
            {
                return _ev.IntermediateTextColor;
            }
            set
            {
                _ev.IntermediateTextColor = value;
                OnPropertyChanged(nameof(IntermediateTextColor));
            }
        }
        public Color OpenedTextColor
        {
            get
            {
                return _ev.OpenedTextColor;
            }
            set
            {
                _ev.OpenedTextColor = value;
                OnPropertyChanged(nameof(OpenedTextColor));
            }
        }
        public Color DetachedTextColor
        {
            get
            {
                return _ev.DetachedTextColor;
            }
            set
            {
                _ev.DetachedTextColor = value;
                OnPropertyChanged(nameof(DetachedTextColor));
            }
        }

        /// <summary>
        /// The Closed, Intermediate and Opened texts are copied into CurrentStateText by
        /// SwitchValveState. DetachedText replaces both the state text and the command text while
        /// detach mode is selected (see DetachProcessing).
        /// </summary>
        public string ClosedText
        {
            get
            {
                return _ev.ClosedText;
            }
            set
            {
                _ev.ClosedText = value;
                OnPropertyChanged(nameof(ClosedText));
            }
        }
        public string IntermediateText
        {
            get
            {
                return _ev.IntermediateText;
            }
            set
            {
                _ev.IntermediateText = value;
                OnPropertyChanged(nameof(IntermediateText));
            }
        }
        public string OpenedText
        {
            get
            {
                return _ev.OpenedText;
            }
            set
            {
                _ev.OpenedText = value;
                OnPropertyChanged(nameof(OpenedText));
            }
        }
        public string DetachedText
        {
            get
            {
                return _ev.DetachedText;
            }
            set
            {
                _ev.DetachedText = value;
                OnPropertyChanged(nameof(DetachedText));
            }
        }

        //Limits
        public double CloseLimit
        {
            get
            {
                return _ev.CloseLimit;
            }
            set
            {
                _ev.CloseLimit = value;
                OnPropertyChanged(nameof(CloseLimit));
            }
        }
        /// <summary>
        /// CloseLimit and OpenLimit are in PV units and are read by StateProcessing. Their midpoint
        /// is also the split point used when a limit check is switched off.
        /// </summary>
        public double OpenLimit
        {
            get
            {
                return _ev.OpenLimit;
            }
            set
            {
                _ev.OpenLimit = value;
                OnPropertyChanged(nameof(OpenLimit));
            }
        }
        /// <summary>
        /// These flags choose, in StateProcessing, between comparing PV against the configured
        /// limit and requiring PV to sit at the matching end of the PV scale.
        /// </summary>
        public bool IsEnabledCloseLimit
        {
            get
            {
                return _ev.IsEnabledCloseLimit;
            }
            set
            {
                _ev.IsEnabledCloseLimit = value;
                OnPropertyChanged(nameof(IsEnabledCloseLimit));
            }
        }
        public bool IsEnabledOpenLimit
        {
            get
            {
                return _ev.IsEnabledOpenLimit;
            }
            set
            {
                _ev.IsEnabledOpenLimit = value;
                OnPropertyChanged(nameof(IsEnabledOpenLimit));
            }
        }

        //Commands Binding
        public TagBindingViewModel CmdOnBinding { get; set; }
        /// <summary>
        /// The three discrete command tags are used only as a complete trio. If any of On, Off or
        /// Stop has no source, command reading falls back to the MV tag, and WriteValveCommand
        /// writes only MV.
        /// </summary>
        public string CmdOnSource
        {
            get
            {
                return _ev.CmdOnSource;
            }
            set
            {
                _ev.CmdOnSource = value;
                OnPropertyChanged(nameof(CmdOnSource));
            }
        }

        public TagBindingViewModel CmdOffBinding { get; set; }
        public string CmdOffSource
        {
            get
            {
                return _ev.CmdOffSource;
            }
            set
            {
                _ev.CmdOffSource = value;
                OnPropertyChanged(nameof(CmdOffSource));
            }
        }

        public TagBindingViewModel CmdStopBinding { get; set; }
        public string CmdStopSource
        {
            get
            {
                return _ev.CmdStopSource;
            }
            set
            {
                _ev.CmdStopSource = value;
                OnPropertyChanged(nameof(CmdStopSource));
            }
        }

        /// <summary>
        /// The Set tag's integer is cast to ValveStates and used by SwitchValveColor, which
        /// recolors only the command indicator and leaves the command text alone.
        /// </summary>
        public TagBindingViewModel SetBinding { get; set; }
        public TagBindingViewModel ErrorCloseBinding { get; set; }
        public TagBindingViewModel ErrorOpenBinding { get; set; }
        public string SetSource
        {
            get
            {
                return _ev.SetSource;
            }
            set
            {
                _ev.SetSource = value;
                OnPropertyChanged(nameof(SetSource));
            }
        }
        public string ErrorCloseSource
        {
            get
            {
                return _ev.ErrorCloseSource;
            }
            set
            {
                _ev.ErrorCloseSource = value;
                OnPropertyChanged(nameof(ErrorCloseSource));
            }
        }
        public string ErrorOpenSource
        {
            get
            {
                return _ev.ErrorOpenSource;
            }
            set
            {
                _ev.ErrorOpenSource = value;
                OnPropertyChanged(nameof(ErrorOpenSource));
            }
        }

        //Time Binding
        public TagBindingViewModel FullStrokeTimeBinding { get; set; }

        /// <summary>
        /// The full-stroke and power-off time tags are only registered for reading in the
        /// constructor. No handler in this class consumes their values.
        /// </summary>
        public TagBindingViewModel PowerOffTimeBinding { get; set; }

        public string FullStrokeTimeSource
        {
            get
            {
                return _ev.FullStrokeTimeSource;
            }
            set
            {
                _ev.FullStrokeTimeSource = value;
                OnPropertyChanged(nameof(FullStrokeTimeSource));
            }
        }

        public string PowerOffTimeSource
        {
            get
            {
                return _ev.PowerOffTimeSource;
            }
            set
            {
                _ev.PowerOffTimeSource = value;
                OnPropertyChanged(nameof(PowerOffTimeSource));
            }
        }

        /// <summary>
        /// These are the command text colors picked by SwitchValveCommand and SwitchValveColor.
        /// StopCommandTextColor doubles as the color for NoCommand and for any unrecognized value.
        /// </summary>
        public Color OpenCommandTextColor
        {
            get
            {
                return _ev.OpenCommandTextColor;
            }
            set
            {
                _ev.OpenCommandTextColor = value;
                OnPropertyChanged(nameof(OpenCommandTextColor));
            }
        }
        public Color CloseCommandTextColor
        {
            get
            {
                return _ev.CloseCommandTextColor;
            }
            set
            {
                _ev.CloseCommandTextColor = value;
                OnPropertyChanged(nameof(CloseCommandTextColor));
            }
        }
        public Color StopCommandTextColor
        {
            get
            {
                return _ev.StopCommandTextColor;
            }
            set
            {
                _ev.StopCommandTextColor = value;
                OnPropertyChanged(nameof(StopCommandTextColor));
            }
        }
        /// <summary>
        /// Overrides the base mode selection so that an accepted change is also written to the MD
        /// tag and optionally logged, using the stored _selectedMode field from the base class.
        /// </summary>
        public override TextDiscreteStateViewModel SelectedMode
        {
            get
            {
                return _selectedMode;
            }
            set
            {
                // The assignment is ignored when the mode may not be changed or the same object is
                // assigned again. A null selection is stored, but nothing is written or logged for
                // it.
                if (IsModeChangable && value != _selectedMode)
                {
                    SetValue(ref _selectedMode, value, nameof(SelectedMode));
                    if (MDBinding.IsSet && _selectedMode != null)
                    {
                        // The mode's Code is what reaches the process tag. The log entry goes
                        // through AddMessage with ModeChange, which routes it to ModeMessages.
                        ServiceContext.DataAccessProvider.Write(MDBinding.CurrentBinding, _selectedMode.Code);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.ModeChange, _selectedMode.Code, DateTime.Now.Ticks, MDBinding);
                        }
                    }
                    // The manual and auto flags are derived from the selection, so they are
                    // renotified after every accepted change, including one to null.
                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                }
            }
        }
        /// <summary>
        /// The state is normally set by STTReadedHandler from the STT tag value cast to
        /// ValveStates. Any integer is accepted, and values that match no named state are painted
        /// as Intermediate by SwitchValveState.
        /// </summary>
        public ValveStates CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                if (_currentState != value)
                {
                    SwitchValveState(value);
                }
            }
        }
        /// <summary>
        /// The display properties below have private setters. They are written by SwitchValveState,
        /// SwitchValveCommand, SwitchValveColor, DetachProcessing and the non-viewer constructor
        /// branch, and each write notifies.
        /// </summary>
        public Color CurrentStateColor
        {
            get
            {
                return _currentStateColor;
            }
            private set
            {
                _currentStateColor = value;
                OnPropertyChanged(nameof(CurrentStateColor));
            }
        }
        public string CurrentStateText
        {
            get
            {
                return _currentStateText;
            }
            private set
            {
                _currentStateText = value;
                OnPropertyChanged(nameof(CurrentStateText));
            }
        }
        public Color CurrentStateTextColor
        {
            get
            {
                return _currentStateTextColor;
            }
            private set
            {
                _currentStateTextColor = value;
                OnPropertyChanged(nameof(CurrentStateTextColor));
            }
        }
        public Color CurrentCommandTextColor
        {
            get
            {
                return _currentCommandTextColor;
            }
            private set
            {
                _currentCommandTextColor = value;
                OnPropertyChanged(nameof(CurrentCommandTextColor));
            }
        }
        public bool HasErrorClose
        {
            get
            {
                return _hasErrorClose;
            }
            private set
            {
                _hasErrorClose = value;
                OnPropertyChanged(nameof(HasErrorClose));
            }
        }
        public bool HasErrorOpen
        {
            get
            {
                return _hasErrorOpen;
            }
            private set
            {
                _hasErrorOpen = value;
                OnPropertyChanged(nameof(HasErrorOpen));
            }
        }
        /// <summary>
        /// Both wrap the model's message settings. AddMessage uses them to configure log entries
        /// and user actions, and InitActions uses them to register initial actions.
        /// </summary>
        public ModeMessagesViewModel ModeMessages { get; }
        public ValveCommandMessagesViewModel ValveCommandMessages { get; }

        /// <summary>
        /// Width and height are stored in the model's ItemSize, so layout changes persist with the
        /// rest of the configuration.
        /// </summary>
        public double ItemWidth
        {
            get
            {
                return _ev.ItemSize.Width;
            }
            set
            {
                _ev.ItemSize.Width = value;
                OnPropertyChanged(nameof(ItemWidth));
            }
        }

        public double ItemHeight
        {
            get
            {
                return _ev.ItemSize.Height;
            }
            set
            {
                _ev.ItemSize.Height = value;
                OnPropertyChanged(nameof(ItemHeight));
            }
        }

        /// <summary>
        /// Reports true for this type, overriding the base property of the same name.
        /// </summary>
        public override bool IsElectroValve02 => true;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a binding view model for every tag source, then takes one of two paths. In the
        /// viewer it registers tag access and handlers; outside the viewer it fills fixed preview
        /// values. Both paths end by running the Init methods.
        /// </summary>
        public ElectroValve02ControlViewModel(ElectroValve02Control ev, WeakEventsBus eventsBus) : base(ev, eventsBus)
        {
            // The null check comes first because every Source property read below goes through
            // _ev.
            _ev = ev ?? throw new ArgumentNullException($"ElectroValve02ControlViewModel argument {nameof(ev)} is null.");
            // Each binding is seeded with the model's current source string. Its subscription
            // pushes a changed source back through the matching property, which stores it in the
            // model and notifies. Clamped scaling is enabled only for the analog bindings: PV, MV,
            // full-stroke time and power-off time.
            PVBinding = new TagBindingViewModel(PVSource) { IsEnabledClampScale = true }.Subscribe(source => PVSource = source);
            MVBinding = new TagBindingViewModel(MVSource) { IsEnabledClampScale = true }.Subscribe(source => MVSource = source);
            STTBinding = new TagBindingViewModel(STTSource).Subscribe(source => STTSource = source);
            CmdOnBinding = new TagBindingViewModel(CmdOnSource).Subscribe(source => CmdOnSource = source);
            CmdOffBinding = new TagBindingViewModel(CmdOffSource).Subscribe(source => CmdOffSource = source);
            CmdStopBinding = new TagBindingViewModel(CmdStopSource).Subscribe(source => CmdStopSource = source);
            SetBinding = new TagBindingViewModel(SetSource).Subscribe(source => SetSource = source);
            ErrorCloseBinding = new TagBindingViewModel(ErrorCloseSource).Subscribe(source => ErrorCloseSource = source);
            ErrorOpenBinding = new TagBindingViewModel(ErrorOpenSource).Subscribe(source => ErrorOpenSource = source);
            FullStrokeTimeBinding = new TagBindingViewModel(FullStrokeTimeSource) { IsEnabledClampScale = true }.Subscribe(source => FullStrokeTimeSource = source);
            PowerOffTimeBinding = new TagBindingViewModel(PowerOffTimeSource) { IsEnabledClampScale = true }.Subscribe(source => PowerOffTimeSource = source);
            // CASMode is taken out of ModeItems, so it is not offered among the selectable modes
            // for this valve.
            Title = Name;
            ModeItems.Remove(CASMode);
            ModeMessages = new ModeMessagesViewModel(_ev.ModeMessages);
            ValveCommandMessages = new ValveCommandMessagesViewModel(_ev.ValveCommandMessages);

            if (BaseViewModel.UsedInViewer)
            {
                if (PVBinding.IsSet)
                {
                    // PVReadedHandler does not repaint anything itself. It only writes the derived
                    // state into STT, which returns through STTReadedHandler.
                    PVBinding.ValueReaded += PVReadedHandler;
                }
                // STT is registered for reading whenever it has a source. It is registered for
                // writing only when PV is also set, because only PVReadedHandler writes to it;
                // without PV, STT is a read-only input from the process.
                if (STTBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(STTBinding.CurrentBinding);
                    if (PVBinding.IsSet)
                    {
                        ServiceContext.DataAccessProvider.AddWriteBinding(STTBinding.CurrentBinding);
                    }
                    STTBinding.ValueReaded += STTReadedHandler;
                }

                if (MVBinding.IsSet)
                {
                    // MV drives the shown command only when the discrete trio is incomplete. With
                    // all three command tags set, MV is never read for commands, although
                    // WriteValveCommand still writes it.
                    if (CmdOnBinding.IsNotSet || CmdOffBinding.IsNotSet || CmdStopBinding.IsNotSet)
                    {
                        MVBinding.ValueReaded += MVReadedHandler;
                    }
                }

                // All three command tags are read and written and share CmdReadedHandler. The
                // command depends on their combination, so any one of them changing triggers a
                // fresh read of all three.
                if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(CmdOnBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddReadBinding(CmdOffBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddReadBinding(CmdStopBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(CmdOnBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(CmdOffBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(CmdStopBinding.CurrentBinding);
                    CmdOnBinding.ValueReaded += CmdReadedHandler;
                    CmdOffBinding.ValueReaded += CmdReadedHandler;
                    CmdStopBinding.ValueReaded += CmdReadedHandler;
                }

                if (SetBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(SetBinding.CurrentBinding);
                    SetBinding.ValueReaded += SetReadedHandler;
                }

                // The RMode tag is both read, to follow the remote/local/detach selection, and
                // written, so the base class can change it.
                if (RModeBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(RModeBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(RModeBinding.CurrentBinding);
                    RModeBinding.ValueReaded += RModeReadedHandler;
                }

                if (ErrorCloseBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(ErrorCloseBinding.CurrentBinding);
                    ErrorCloseBinding.ValueReaded += ErrorCloseReadedHandler;
                }
                if (ErrorOpenBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(ErrorOpenBinding.CurrentBinding);
                    ErrorOpenBinding.ValueReaded += ErrorOpenReadedHandler;
                }

                if (FullStrokeTimeBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(FullStrokeTimeBinding.CurrentBinding);
                }
                if (PowerOffTimeBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(PowerOffTimeBinding.CurrentBinding);
                }
            }
            else
            {
                // Outside the viewer, no tag access or handlers are set up. Clamp values put PV
                // and MV at their scale maximum, the On flag at 1 and Off/Stop at 0, while the
                // mode fields are set directly to MAN and Remote. The display fields are then
                // filled with the closed appearance and the no-command appearance.
                PVBinding.SetClampValue(PVBinding.Scale.Maximum);
                MVBinding.SetClampValue(MVBinding.Scale.Maximum);
                STTBinding.SetClampValue(2);
                CmdOnBinding.SetClampValue(1);
                CmdOffBinding.SetClampValue(0);
                CmdStopBinding.SetClampValue(0);
                SetBinding.SetClampValue(0);
                ErrorCloseBinding.SetClampValue(0);
                ErrorOpenBinding.SetClampValue(0);
                FullStrokeTimeBinding.SetClampValue(0);
                PowerOffTimeBinding.SetClampValue(0);
                MDBinding.SetClampValue(MANMode.Code);
                RModeBinding.SetClampValue(RemoteMode.Code);
                _selectedMode = MANMode;
                _selectedRMode = RemoteMode;
                _currentState = ValveStates.Closed;
                CurrentStateColor = ClosedColor;
                CurrentStateText = ClosedText;
                CurrentStateTextColor = ClosedTextColor;
                _currentCommand = ValveCommands.NoCommand;
                CurrentCommandColor = StopCommandColor;
                CurrentCommandText = NoCommandText;
                CurrentCommandTextColor = StopCommandTextColor;
            }

            // These calls run on both paths. InitCommand and InitErrors do nothing outside the
            // viewer, while InitState always runs base.InitState first.
            InitState();
            InitCommand();
            InitErrors();
        }
        #endregion

        #region Processing Methods
        /// <summary>
        /// Maps a PV reading to a state. For example, with CloseLimit 10 and OpenLimit 90 and both
        /// limits enabled, a PV of 95 gives Opened, 5 gives Closed and 50 gives Intermediate.
        /// </summary>
        private ValveStates StateProcessing(double pv)
        {
            // This is the midpoint between the two limits, used only when a limit check is
            // disabled. With limits 10 and 90 it is (90-10)/2+10 = 50. It is computed from the
            // limit values even while they are disabled.
            var internalTraverse = (OpenLimit - CloseLimit) / 2 + CloseLimit;
            if (IsEnabledOpenLimit)
            {
                if (pv >= OpenLimit)
                {
                    return ValveStates.Opened;
                }
            }
            else
            {
                // With the open limit disabled, Opened needs PV above the midpoint and close to
                // the PV scale maximum by AreClose. On a 0..100 scale a PV of 100 qualifies, while
                // a PV of 70 falls through to the close test.
                if (pv > internalTraverse && pv.AreClose(PVBinding.Scale.Maximum))
                {
                    return ValveStates.Opened;
                }
            }

            // The open test runs first, so it wins if the limits overlap. With CloseLimit 60,
            // OpenLimit 40 and PV 50, both enabled, the result is Opened.
            if (IsEnabledCloseLimit)
            {
                if (pv <= CloseLimit)
                {
                    return ValveStates.Closed;
                }
            }
            else
            {
                if (pv < internalTraverse && pv.AreClose(PVBinding.Scale.Minimum))
                {
                    return ValveStates.Closed;
                }
            }

            // Anything that passes neither end test, including NaN, is reported as Intermediate.
            return ValveStates.Intermediate;
        }

        /// <summary>
        /// Decodes an analog MV value into a command using the same midpoint formula that
        /// WriteValveCommand uses for Stop, so a written command reads back as itself. On a 0..100
        /// scale, 50 gives Stop, 100 gives Open, 0 gives Close and 30 gives NoCommand.
        /// </summary>
        private ValveCommands CommandProcessing(double mv)
        {
            var internalTraverse = (MVBinding.Scale.Maximum - MVBinding.Scale.Minimum) / 2 + MVBinding.Scale.Minimum;
            // The midpoint test comes first, so on a degenerate scale where the minimum equals the
            // maximum every value close to it decodes as Stop.
            if (mv.AreClose(internalTraverse))
            {
                return ValveCommands.Stop;
            }
            else
            {
                if (mv > internalTraverse && mv.AreClose(MVBinding.Scale.Maximum))
                {
                    return ValveCommands.Open;
                }
                else
                {
                    if (mv < internalTraverse && mv.AreClose(MVBinding.Scale.Minimum))
                    {
                        return ValveCommands.Close;
                    }
                }
            }

            return ValveCommands.NoCommand;
        }
        /// <summary>
        /// Decodes the discrete trio. Each flag counts as set when it is positive, and exactly one
        /// set flag names the command. For example, (1,0,0) and (5,0,0) give Open, (0,0,1) gives
        /// Stop, (1,1,0) gives NoCommand and (0,0,-1) gives NoCommand.
        /// </summary>
        private ValveCommands CommandProcessing(int cmdOn, int cmdOff, int cmdStop)
        {
            cmdOn = cmdOn > 0 ? 1 : 0;
            cmdOff = cmdOff > 0 ? 1 : 0;
            cmdStop = cmdStop > 0 ? 1 : 0;

            // A sum of 0 means no flag is set, and a sum of 2 or 3 means conflicting flags. Both
            // fall through to NoCommand.
            var sum = cmdOn + cmdOff + cmdStop;
            if (sum == 1)
            {
                if (cmdOn == 1)
                {
                    return ValveCommands.Open;
                }
                else
                {
                    if (cmdOff == 1)
                    {
                        return ValveCommands.Close;
                    }
                    else if (cmdStop == 1)
                    {
                        return ValveCommands.Stop;
                    }
                }
            }

            return ValveCommands.NoCommand;
        }
        /// <summary>
        /// Always stores the new state and notifies CurrentState. It repaints color and text only
        /// outside detach mode, so in detach mode the state keeps tracking the tag while the
        /// display keeps the detached look until DetachProcessing restores it.
        /// </summary>
        private void SwitchValveState(ValveStates processingState)
        {
            SetValue(ref _currentState, processingState, nameof(CurrentState));
            if (!IsDetachModeSelected)
            {
                switch (processingState)
                {
                    case ValveStates.Closed:
                        {
                            CurrentStateColor = ClosedColor;
                            CurrentStateText = ClosedText;
                            CurrentStateTextColor = ClosedTextColor;
                            break;
                        }
                    case ValveStates.Opened:
                        {
                            CurrentStateColor = OpenedColor;
                            CurrentStateText = OpenedText;
                            CurrentStateTextColor = OpenedTextColor;
                            break;
                        }
                    case ValveStates.Intermediate:
                        {
                            CurrentStateColor = IntermediateColor;
                            CurrentStateText = IntermediateText;
                            CurrentStateTextColor = IntermediateTextColor;
                            break;
                        }
                    // The default case catches integers cast from tags that match none of the
                    // named states and paints them like Intermediate.
                    default:
                        {
                            CurrentStateColor = IntermediateColor;
                            CurrentStateText = IntermediateText;
                            CurrentStateTextColor = IntermediateTextColor;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Overrides the base command switch with the same pattern as SwitchValveState. It stores
        /// the command, then sets color, text and text color unless detach mode is selected.
        /// NoCommand and unknown values use the stop colors with NoCommandText.
        /// </summary>
        protected override void SwitchValveCommand(ValveCommands processingCommand)
        {
            SetValue(ref _currentCommand, processingCommand, nameof(CurrentCommand));
            if (!IsDetachModeSelected)
            {
                switch (processingCommand)
                {
                    case ValveCommands.Close:
                        {
                            CurrentCommandColor = CloseCommandColor;
                            CurrentCommandText = ClosingText;
                            CurrentCommandTextColor = CloseCommandTextColor;
                            break;
                        }
                    case ValveCommands.Open:
                        {
                            CurrentCommandColor = OpenCommandColor;
                            CurrentCommandText = OpeningText;
                            CurrentCommandTextColor = OpenCommandTextColor;
                            break;
                        }
                    case ValveCommands.Stop:
                        {
                            CurrentCommandColor = StopCommandColor;
                            CurrentCommandText = StoppingText;
                            CurrentCommandTextColor = StopCommandTextColor;
                            break;
                        }
                    default:
                        {
                            CurrentCommandColor = StopCommandColor;
                            CurrentCommandText = NoCommandText;
                            CurrentCommandTextColor = StopCommandTextColor;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Takes a state value read from the Set tag and recolors only the command indicator:
        /// Closed picks the close colors, Opened picks the open colors, and anything else picks the
        /// stop colors. CurrentCommand and its text are left untouched, and nothing changes in
        /// detach mode.
        /// </summary>
        private void SwitchValveColor(ValveStates processingStateCommand)
        {
            if (!IsDetachModeSelected)
            {
                switch (processingStateCommand)
                {
                    case ValveStates.Closed:
                        {
                            CurrentCommandColor = CloseCommandColor;
                            CurrentCommandTextColor = CloseCommandTextColor;
                            break;
                        }
                    case ValveStates.Opened:
                        {
                            CurrentCommandColor = OpenCommandColor;
                            CurrentCommandTextColor = OpenCommandTextColor;
                            break;
                        }
                    case ValveStates.Intermediate:
                        {
                            CurrentCommandColor = StopCommandColor;
                            CurrentCommandTextColor = StopCommandTextColor;
                            break;
                        }
                    default:
                        {
                            CurrentCommandColor = StopCommandColor;
                            CurrentCommandTextColor = StopCommandTextColor;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Re-derives the shown state from the current STT value. It is called from the constructor
        /// and again when leaving detach mode. A failed read or conversion is swallowed, leaving
        /// the previous display in place.
        /// </summary>
        protected override void InitState()
        {
            base.InitState();
            if (BaseViewModel.UsedInViewer && STTBinding.IsSet)
            {
                try
                {
                    var state = STTBinding.ToInt();
                    SwitchValveState((ValveStates)state);
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Re-derives the shown command from the current tag values, with the same source choice as
        /// the constructor. The MV branch requires an incomplete trio and the discrete branch
        /// requires a complete one, so at most one of them runs.
        /// </summary>
        private void InitCommand()
        {
            if (BaseViewModel.UsedInViewer)
            {
                if (MVBinding.IsSet)
                {
                    if (CmdOnBinding.IsNotSet || CmdOffBinding.IsNotSet || CmdStopBinding.IsNotSet)
                    {
                        try
                        {
                            var command = MVBinding.ToDouble();
                            var valveCommand = CommandProcessing(command);
                            SwitchValveCommand(valveCommand);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }

                if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                {
                    try
                    {
                        var cmdOn = CmdOnBinding.ToInt();
                        var cmdOff = CmdOffBinding.ToInt();
                        var cmdStop = CmdStopBinding.ToInt();
                        var valveCommand = CommandProcessing(cmdOn, cmdOff, cmdStop);
                        SwitchValveCommand(valveCommand);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                // The Set tag is applied last, so its colors override the ones SwitchValveCommand
                // just chose, while the command text stays as decoded.
                if (SetBinding.IsSet)
                {
                    try
                    {
                        int state = SetBinding.ToInt();
                        SwitchValveColor((ValveStates)state);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Reads both error tags once at startup. Later changes arrive through
        /// ErrorCloseReadedHandler and ErrorOpenReadedHandler, which apply the same equals-1 rule.
        /// </summary>
        private void InitErrors()
        {
            if (BaseViewModel.UsedInViewer)
            {
                if (ErrorCloseBinding.IsSet)
                {
                    try
                    {
                        var error = ErrorCloseBinding.ToInt();
                        HasErrorClose = error == 1;
                    }
                    catch
                    {
                        // ignored
                    }
                }

                if (ErrorOpenBinding.IsSet)
                {
                    try
                    {
                        var error = ErrorOpenBinding.ToInt();
                        HasErrorOpen = error == 1;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Reads all three command tags again rather than using the one value that changed, because
        /// the command depends on the whole combination. An incomplete trio or a failed read yields
        /// NoCommand.
        /// </summary>
        private ValveCommands CmdBindingProcessing()
        {
            if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
            {
                try
                {
                    var cmdOn = CmdOnBinding.ToInt();
                    var cmdOff = CmdOffBinding.ToInt();
                    var cmdStop = CmdStopBinding.ToInt();
                    return CommandProcessing(cmdOn, cmdOff, cmdStop);
                }
                catch
                {
                    // ignored
                }
            }

            return ValveCommands.NoCommand;
        }
        /// <summary>
        /// Run after every accepted RMode change. Entering detach mode overwrites both state and
        /// command displays with the detached color and text. Any other mode rebuilds them from
        /// live tag values through InitState and InitCommand, which repaint because detach is no
        /// longer selected.
        /// </summary>
        private void DetachProcessing()
        {
            if (IsDetachModeSelected)
            {
                CurrentStateColor = DetachCommandColor;
                CurrentStateText = DetachedText;
                CurrentStateTextColor = DetachedTextColor;

                CurrentCommandColor = DetachCommandColor;
                CurrentCommandText = DetachedText;
                CurrentCommandTextColor = DetachedTextColor;
            }
            else
            {
                InitState();
                InitCommand();
            }
        }
        #endregion

        #region IValveCommandState Implementation Methods
        /// <summary>
        /// Handles an operator command. CurrentCommand is set first, then the command is written to
        /// MV, to the discrete trio, or to both, depending on which bindings are set, and finally
        /// it is logged if alarm logging is enabled. A command outside the three handled cases only
        /// changes CurrentCommand and writes nothing.
        /// </summary>
        public override void WriteValveCommand(ValveCommands command)
        {
            CurrentCommand = command;
            switch (command)
            {
                case ValveCommands.Open:
                    {
                        if (MVBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, MVBinding.Scale.Maximum);
                        }

                        // The two other flags are cleared before the target flag is set. In this
                        // order the writes never leave two flags at 1, which the three-flag
                        // decoding would read as NoCommand.
                        if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(CmdOffBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdStopBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdOnBinding.CurrentBinding, 1);
                        }

                        // When both MV and the trio are written, only one log entry is made, and
                        // it describes the MV write with its analog value.
                        if (IsEnabledAlarmsLog)
                        {
                            if (MVBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.CommandChange, MVBinding.Scale.Maximum, DateTime.Now.Ticks, MVBinding);
                            }
                            else if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.OpenCommand, 1, DateTime.Now.Ticks, CmdOnBinding);
                            }
                        }
                        break;
                    }
                case ValveCommands.Close:
                    {
                        if (MVBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, MVBinding.Scale.Minimum);
                        }

                        if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(CmdOnBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdStopBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdOffBinding.CurrentBinding, 1);
                        }

                        if (IsEnabledAlarmsLog)
                        {
                            if (MVBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.CommandChange, MVBinding.Scale.Minimum, DateTime.Now.Ticks, MVBinding);
                            }
                            else if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.CloseCommand, 1, DateTime.Now.Ticks, CmdOffBinding);
                            }
                        }
                        break;
                    }
                case ValveCommands.Stop:
                    {
                        // Stop is expressed on MV as the scale midpoint, the value
                        // CommandProcessing(double) decodes as Stop. On a 0..100 scale this gives
                        // 50, and on 4..20 it gives (20-4)/2+4 = 12.
                        var stopMvValue = (MVBinding.Scale.Maximum - MVBinding.Scale.Minimum) / 2 + MVBinding.Scale.Minimum;
                        if (MVBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, stopMvValue);
                        }

                        if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                        {
                            ServiceContext.DataAccessProvider.Write(CmdOnBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdOffBinding.CurrentBinding, 0);
                            ServiceContext.DataAccessProvider.Write(CmdStopBinding.CurrentBinding, 1);
                        }

                        if (IsEnabledAlarmsLog)
                        {
                            if (MVBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.CommandChange, stopMvValue, DateTime.Now.Ticks, MVBinding);
                            }
                            else if (CmdOnBinding.IsSet && CmdOffBinding.IsSet && CmdStopBinding.IsSet)
                            {
                                AddMessage(ControlCommandTypes.StopCommand, 1, DateTime.Now.Ticks, CmdStopBinding);
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Returns runtime display state to its starting values after base.ResetState. Only the
        /// RMode selection goes through SetValue; the other fields are written directly, so no
        /// change notifications are raised for them here.
        /// </summary>
        public override void ResetState()
        {
            base.ResetState();
            SetValue(ref _selectedRMode, RemoteMode, nameof(SelectedRMode));
            _currentState = ValveStates.Closed;
            _currentStateColor = Colors.Transparent;
            _currentStateText = string.Empty;
            _currentStateTextColor = Colors.Black;
            _currentCommand = ValveCommands.NoCommand;
            _currentCommandColor = Colors.Transparent;
            _currentCommandText = NoCommandText;
            _hasErrorClose = false;
            _hasErrorOpen = false;
        }
        /// <summary>
        /// Builds a blank log entry for the binding and lets the matching message settings
        /// configure it and supply a user action. ModeChange uses ModeMessages, and the four
        /// command types use ValveCommandMessages.
        /// </summary>
        protected override void AddMessage(ControlCommandTypes controlCommandType, IComparable value, long tripTicks, TagBindingViewModel binding)
        {
            var message = CreateBlankMessage(tripTicks, binding);
            UserTasksEngine.UserActionItem userAction = null;

            switch (controlCommandType)
            {
                case ControlCommandTypes.ModeChange:
                    ModeMessages.MessageConfigure(message, this);
                    userAction = ModeMessages.GetUserAction(this);
                    break;
                case ControlCommandTypes.CommandChange:
                case ControlCommandTypes.OpenCommand:
                case ControlCommandTypes.CloseCommand:
                case ControlCommandTypes.StopCommand:
                    ValveCommandMessages.MessageConfigure(message, this);
                    userAction = ValveCommandMessages.GetUserAction(this);
                    break;
            }

            // The message is stored and the action registered whatever the type. For a type
            // outside the switch, the message is stored unconfigured and a null action is passed
            // on.
            AlarmStorageContext.Storage.Add(message);
            TasksContext.Instance.AddUserAction(ItemFullName, userAction);
        }

        /// <summary>
        /// Registers the initial mode and command user actions under this item's full name, drawn
        /// from the same two message settings that AddMessage uses.
        /// </summary>
        public override void InitActions()
        {
            var modeAction = ModeMessages.GetInitUserAction(this);
            TasksContext.Instance.AddUserAction(ItemFullName, modeAction);

            var commandAction = ValveCommandMessages.GetInitUserAction(this);
            TasksContext.Instance.AddUserAction(ItemFullName, commandAction);
        }
        /// <summary>
        /// A fixed display name that does not depend on the configured Name or Title.
        /// </summary>
        public override string ToString()
        {
            return "Electro Valve 02";
        }

        /// <summary>
        /// Opens the valve-specific mode change panel only in the viewer. The other change panels
        /// are closed first, so only this one is shown.
        /// </summary>
        protected override void ExecuteChangeModeCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                ChangeMode = new ValveChangeModeViewModel(this);
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Converts a PV reading into a state and writes its integer value to STT. The display
        /// changes only when that write is read back through STTReadedHandler. Without an STT
        /// binding, the derived state is discarded.
        /// </summary>
        private void PVReadedHandler(object sender, ValueReadedEventArgs args)
        {
            try
            {
                var pv = args.ToDouble();
                var valveState = StateProcessing(pv);
                if (STTBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.Write(STTBinding.CurrentBinding, (int)valveState);
                }
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Casts the STT integer to a state and goes through the CurrentState setter, so repeated
        /// equal readings cause no repaint. Conversion errors are swallowed.
        /// </summary>
        private void STTReadedHandler(object sender, ValueReadedEventArgs args)
        {
            try
            {
                var state = args.ToInt();
                CurrentState = (ValveStates)state;
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Attached only while the discrete trio is incomplete. It decodes the analog MV reading
        /// with the midpoint rule and assigns the result to CurrentCommand.
        /// </summary>
        private void MVReadedHandler(object sender, ValueReadedEventArgs args)
        {
            try
            {
                var mv = args.ToDouble();
                var valveCommand = CommandProcessing(mv);
                CurrentCommand = valveCommand;
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Shared by all three discrete command tags; whichever one fires, all three are re-read
        /// through CmdBindingProcessing.
        /// </summary>
        private void CmdReadedHandler(object sender, ValueReadedEventArgs args)
        {
            CurrentCommand = CmdBindingProcessing();
        }
        /// <summary>
        /// Each new Set value recolors the command indicator through SwitchValveColor, as
        /// InitCommand does at startup.
        /// </summary>
        private void SetReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var state = args.ToInt();
            SwitchValveColor((ValveStates)state);
        }
        /// <summary>
        /// The flag is set only when the tag reads exactly 1, and any other value clears it.
        /// </summary>
        private void ErrorCloseReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var error = args.ToInt();
            HasErrorClose = error == 1;
        }
        private void ErrorOpenReadedHandler(object sender, ValueReadedEventArgs args)
        {
            var error = args.ToInt();
            HasErrorOpen = error == 1;
        }

        /// <summary>
        /// Matches the tag code against the Remote, Local and Detach codes in that order. The first
        /// match whose mode is enabled is selected, every mode-derived flag is renotified, and
        /// DetachProcessing updates the display. A code that matches nothing, or matches only a
        /// disabled mode, leaves the selection and display unchanged.
        /// </summary>
        private void RModeReadedHandler(object sender, ValueReadedEventArgs args)
        {
            try
            {
                var code = args.ToInt();
                if (code == RemoteMode.Code && RemoteMode.IsEnabled)
                {
                    SetValue(ref _selectedRMode, RemoteMode, nameof(SelectedRMode));
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));
                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                    OnPropertyChanged(nameof(IsCasModeSelected));
                    DetachProcessing();
                    return;
                }
                if (code == LocalMode.Code && LocalMode.IsEnabled)
                {
                    SetValue(ref _selectedRMode, LocalMode, nameof(SelectedRMode));
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));
                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                    OnPropertyChanged(nameof(IsCasModeSelected));
                    DetachProcessing();
                    return;
                }
                if (code == DetachMode.Code && DetachMode.IsEnabled)
                {
                    SetValue(ref _selectedRMode, DetachMode, nameof(SelectedRMode));
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));
                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                    OnPropertyChanged(nameof(IsCasModeSelected));
                    DetachProcessing();
                    return;
                }
            }
            catch
            {
                // ignored
            }
        }
        #endregion

        /// <summary>
        /// Returns the same model instance this view model reads and writes, so callers see edits
        /// made through the properties.
        /// </summary>
        public override BaseControlProcess GetModel() => _ev;
    }
}
