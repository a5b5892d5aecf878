/*
 * Presents one process-control faceplate (mode, setpoint, output, valve command, MOS, power and
 * alarm state) over a BaseControlProcess model, exposing the model's settings as notifying
 * properties. The constructor builds a TagBindingViewModel for each tag source. When
 * BaseViewModel.UsedInViewer is set, it lists only enabled modes, registers the bindings with
 * ServiceContext.DataAccessProvider and subscribes read handlers. Otherwise it fills every mode
 * and fixed values. Operator actions (mode, remote mode, MOS, valve command) are written back to
 * the tags and, if IsEnabledAlarmsLog is set, logged as messages in the shared alarm storage.
 * RunAlarms must be called after ItemFullName is set; it loads the newest alarm and subscribes to
 * storage events, whose handlers filter by ItemFullName and recompute Alarm through UpdateAlarm.
 */
using WelraDor.CurrentTrends.Component.Wpf;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Shared.MvvmHelpers;
using System.Windows.Input;
using Trainer.Alarm.Controls;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.View;
using Trainer.Settings.Common;
using ViewModelBase = Shared.MvvmHelpers.ViewModelBase;
using Trainer.Model.ViewModel;
using Shared.Helpers;
using Trainer.Helpers;
using Trainer.Model;
using Trainer.Alarm.Controls.Interfaces;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.Alarm.Storage;
using AmbientContext = Trainer.Alarm.Storage.AmbientContext;
using Shared.Reflection.Helpers;
using Trainer.Model.Valves;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.Faceplates.Base.Interfaces;
using DataAccess.Service;
using Trainer.GroupIndicator.ViewModels;

namespace Trainer.Faceplates.Base.ViewModel
{
    public partial class BaseControlProcessViewModel
      : ViewModelBase, IChangeValuePropertiesViewModel, IModeStateMessage, ICommandStateMessage
    {
        /// <summary>
        /// Codes written to the MOS tag by the MOSEnabled setter. On read-back only 0 counts as
        /// inactive; any other value activates MOS.
        /// </summary>
        private const int MOS_ACTIVE_CODE = 1;
        private const int MOS_INACTIVE_CODE = 0;
        /// <summary>
        /// Backing model for most public properties. The constructor guarantees it is not null, and
        /// GetModel returns this same instance.
        /// </summary>
        private readonly BaseControlProcess _baseModel;
        /// <summary>
        /// Bus handed to the GroupIndicatorViewModel in the constructor; protected so derived
        /// view-models can reach it.
        /// </summary>
        protected readonly WeakEventsBus _eventsBus;

        /// <summary>
        /// Value names compared against a command parameter; CanChangeValue uses SPName to refuse
        /// setpoint edits in CAS mode.
        /// </summary>
        protected const string PVName = "PV";
        protected const string SPName = "SP";
        protected const string MVName = "MV";

        /// <summary>
        /// Raised only through OnFaceplateKindChanged.
        /// </summary>
        public event EventHandler FaceplateKindChanged;
        /// <summary>
        /// Raised only when running in the viewer, with the new alarm, or with the Normal or Failed
        /// arguments.
        /// </summary>
        public event EventHandler<AlarmChangedEventArgs> AlarmChanged;

        private Color _mosColor = Colors.Transparent;

        /// <summary>
        /// Backing fields for CurrentCommandColor and CurrentCommandText. ResetState writes them
        /// directly, which skips their change notifications.
        /// </summary>
        protected Color _currentCommandColor = Colors.Transparent;
        protected string _currentCommandText = string.Empty;

        /// <summary>
        /// The bindings are created first because the viewer branch below reads their IsSet state.
        /// Any later source change reported by a binding's Subscribe callback is written back
        /// through the matching property, so it reaches the model and raises a notification.
        /// </summary>
        public BaseControlProcessViewModel(BaseControlProcess baseModel, WeakEventsBus eventsBus)
        {
            _baseModel = baseModel ?? throw new ArgumentNullException($"{nameof(BaseControlProcessViewModel)} argument {nameof(baseModel)} is null.");
            _eventsBus = eventsBus;
            PVBinding = new TagBindingViewModel(PVSource).Subscribe(source => { PVSource = source; });
            SVBinding = new TagBindingViewModel(SVSource).Subscribe(source => { SVSource = source; });
            MVBinding = new TagBindingViewModel(MVSource).Subscribe(source => { MVSource = source; });
            MDBinding = new TagBindingViewModel(MDSource).Subscribe(source => { MDSource = source; });
            MOSBinding = new TagBindingViewModel(MOSSource).Subscribe(source => { MOSSource = source; });
            RModeBinding = new TagBindingViewModel(RModeSource).Subscribe(source => { RModeSource = source; });
            OutBinding = new TagBindingViewModel(OutSource).Subscribe(source => { OutSource = source; });
            BlockCommandBinding = new TagBindingViewModel(BlockCommandSource).Subscribe(source => { BlockCommandSource = source; });
            PowerBinding = new TagBindingViewModel(PowerSource).Subscribe(source => { PowerSource = source; });

            // Copied once; a later Name change does not update Title.
            Title = Name;
            GroupIndicator = new GroupIndicatorViewModel(_baseModel.GroupIndicator, eventsBus);

            // Each command pairs an execute handler with a CanExecute predicate. The panel-opening
            // commands turn unavailable while their own panel is open, because the predicates test
            // the Is*State flags.
            AcknowledgeCommand = new ViewCommand(Acknowledge, CanAcknowledge);
            // Mode changes need both the model's permission and no mode panel already open.
            ChangeModeCommand = new ViewCommand(ExecuteChangeModeCommand, _ => IsModeChangable && !IsChangeModeState);
            ChangeSetpointCommand = new ViewCommand(ExecuteChangeSetpointCommand, _ => !IsChangeSetpointState);
            ChangeValueCommand = new ViewCommand(ExecuteChangeValue, CanChangeValue);
            ChangeCommandCommand = new ViewCommand(ExecuteChangeCommandCommand, CanChangeCommandCommand);
            PumpCommandCommand = new ViewCommand(ExecutePumpCommandCommand, CanPumpCommandCommand);
            ChangeImitationModeCommand = new ViewCommand(ChangeImitationMode, CanChangeImitationMode);
            ContextMenuOpenCommand = new ViewCommand(ExecuteContextMenuOpenCommand, CanExecuteContextMenuOpenCommand);

            ModeItems = new List<TextDiscreteStateViewModel>();
            RModeItems = new List<TextDiscreteStateViewModel>();

            // In the viewer, only modes whose IsEnabled is true are offered. This also limits
            // which codes MDReadedHandler can map back to a mode.
            if (BaseViewModel.UsedInViewer)
            {
                if (MANMode.IsEnabled)
                {
                    ModeItems.Add(MANMode);
                }

                if (AUTOMode.IsEnabled)
                {
                    ModeItems.Add(AUTOMode);
                }

                if (CASMode.IsEnabled)
                {
                    ModeItems.Add(CASMode);
                }

                if (RemoteMode.IsEnabled)
                {
                    RModeItems.Add(RemoteMode);
                }

                if (LocalMode.IsEnabled)
                {
                    RModeItems.Add(LocalMode);
                }

                if (DetachMode.IsEnabled)
                {
                    RModeItems.Add(DetachMode);
                }

                // Each binding is registered by its direction. SV, MV, MD and MOS are read and
                // written, PV and the block and power tags are only read, and Out is only written.
                // A binding with no source is skipped entirely.
                if (SVBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(SVBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(SVBinding.CurrentBinding);
                }
                if (PVBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(PVBinding.CurrentBinding);
                }
                if (MVBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(MVBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(MVBinding.CurrentBinding);
                }
                if (MDBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(MDBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(MDBinding.CurrentBinding);
                    // Mode read-backs update SelectedMode without writing back to the tag.
                    MDBinding.ValueReaded += MDReadedHandler;
                }
                if (MOSBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(MOSBinding.CurrentBinding);
                    ServiceContext.DataAccessProvider.AddWriteBinding(MOSBinding.CurrentBinding);
                    MOSBinding.ValueReaded += MOSReadedHandler;
                }
                if (OutBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddWriteBinding(OutBinding.CurrentBinding);
                }
                if (BlockCommandBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(BlockCommandBinding.CurrentBinding);
                    BlockCommandBinding.ValueReaded += BlockCommandReadedHandler;
                }
                // Without a power tag, the faceplate counts as powered, since nothing could ever
                // report otherwise.
                if (PowerBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.AddReadBinding(PowerBinding.CurrentBinding);
                    PowerBinding.ValueReaded += PowerReadedHandler;
                }
                else
                {
                    HasPower = true;
                }
            }
            else
            {
                // Outside the viewer, all six modes are listed whatever their IsEnabled value, and
                // each binding gets a fixed value through SetClampValue.
                ModeItems.Add(MANMode);
                ModeItems.Add(AUTOMode);
                ModeItems.Add(CASMode);

                RModeItems.Add(RemoteMode);
                RModeItems.Add(LocalMode);
                RModeItems.Add(DetachMode);

                PVBinding.SetClampValue(8.9);
                SVBinding.SetClampValue(8.9);
                MVBinding.SetClampValue(10);
                MDBinding.SetClampValue(1);
                MOSBinding.SetClampValue(1);
                RModeBinding.SetClampValue(RemoteMode.Code);
                BlockCommandBinding.SetClampValue(0);
                PowerBinding.SetClampValue(0);

                // Fields are set directly, bypassing the SelectedMode and SelectedRMode setters,
                // so nothing is checked against IsModeChangable or written to a tag.
                _selectedMode = MANMode;
                _selectedRMode = RemoteMode;
                _currentCommand = ValveCommands.NoCommand;
                CurrentCommandColor = StopCommandColor;
                CurrentCommandText = NoCommandText;
            }
        }

        /// <summary>
        /// Reads the current block and power tag values once, in the viewer only. A ToInt failure
        /// is swallowed, which leaves the earlier values in place. Block is true only for 1. For
        /// power, 0 means powered, 1 means unpowered, and any other value, e.g. 2, leaves HasPower
        /// unchanged.
        /// </summary>
        protected virtual void InitState()
        {
            if (BaseViewModel.UsedInViewer)
            {
                if (BlockCommandBinding.IsSet)
                {
                    try
                    {
                        int result = BlockCommandBinding.ToInt();
                        HasBlockCommand = result == 1;
                    }
                    catch
                    {
                        // ignoring
                    }
                }
                if (PowerBinding.IsSet)
                {
                    try
                    {
                        int result = PowerBinding.ToInt();
                        switch (result)
                        {
                            case 0:
                                HasPower = true;
                                break;
                            case 1:
                                HasPower = false;
                                break;
                        }
                    }
                    catch
                    {
                        // ignoring
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing here; derived view-models override it.
        /// </summary>
        public virtual void WriteSetpointsToServer()
        {

        }

        /// <summary>
        /// Returns the faceplate to its initial state without touching the server. Mode, remote
        /// mode and MOS go through SetValue instead of their property setters, so no tag writes or
        /// log messages follow. Open panels are dropped by nulling them rather than by running
        /// their cancel commands. HasPower becomes true only when no power tag is configured,
        /// matching the constructor. Setting Alarm to null also raises AlarmChanged in the viewer.
        /// </summary>
        public virtual void ResetState()
        {
            ChangeMode = null;
            ChangeSetpoint = null;
            ChangeCommand = null;
            ChangeValue = null;
            PumpCommand = null;
            Switch = null;
            SetValue(ref _selectedMode, MANMode, nameof(SelectedMode));
            SetValue(ref _selectedRMode, RemoteMode, nameof(SelectedRMode));
            SetValue(ref _mosEnabled, false, nameof(MOSEnabled));
            SetValue(ref _mosColor, Colors.Transparent, nameof(MOSColor));
            Alarm = null;
            _currentCommand = ValveCommands.NoCommand;
            _currentCommandColor = Colors.Transparent;
            _currentCommandText = NoCommandText;
            _hasBlockCommand = false;
            _hasPower = PowerBinding.IsNotSet;
            if (Trend != null)
            {
                Trend.Reset();
            }
        }

        /// <summary>
        /// Stores the command and, unless Detach remote mode is selected, picks the matching colour
        /// and text; in Detach they keep their previous values. For example, Open gives
        /// OpenCommandColor with OpeningText, while NoCommand or any unlisted value gives
        /// StopCommandColor with NoCommandText.
        /// </summary>
        protected virtual void SwitchValveCommand(ValveCommands processingCommand)
        {
            SetValue(ref _currentCommand, processingCommand, nameof(CurrentCommand));
            if (!IsDetachModeSelected)
            {
                switch (processingCommand)
                {
                    case ValveCommands.Close:
                        CurrentCommandColor = CloseCommandColor;
                        CurrentCommandText = ClosingText;
                        break;
                    case ValveCommands.Open:
                        CurrentCommandColor = OpenCommandColor;
                        CurrentCommandText = OpeningText;
                        break;
                    case ValveCommands.Stop:
                        CurrentCommandColor = StopCommandColor;
                        CurrentCommandText = StoppingText;
                        break;
                    default:
                        CurrentCommandColor = StopCommandColor;
                        CurrentCommandText = NoCommandText;
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the displayed command first. Then, if an MV tag exists, it writes a position
        /// derived from the MV scale: Open writes the maximum, Close the minimum, and Stop the
        /// midpoint. NoCommand changes only local state. The write happens even when the command
        /// equals the current one, since only the CurrentCommand setter checks for change.
        /// </summary>
        public virtual void WriteValveCommand(ValveCommands command)
        {
            CurrentCommand = command;
            if (MVBinding.IsSet)
            {
                switch (command)
                {
                    case ValveCommands.Open:
                        ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, MVBinding.Scale.Maximum);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.CommandChange, MVBinding.Scale.Maximum, DateTime.Now.Ticks, MVBinding);
                        }
                        break;
                    case ValveCommands.Close:
                        ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, MVBinding.Scale.Minimum);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.CommandChange, MVBinding.Scale.Minimum, DateTime.Now.Ticks, MVBinding);
                        }
                        break;
                    case ValveCommands.Stop:
                        // Midpoint of the scale: for a scale of 10..30, (30 - 10) / 2 + 10 = 20.
                        var middle = (MVBinding.Scale.Maximum - MVBinding.Scale.Minimum) / 2 + MVBinding.Scale.Minimum;
                        ServiceContext.DataAccessProvider.Write(MVBinding.CurrentBinding, middle);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.CommandChange, middle, DateTime.Now.Ticks, MVBinding);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Hook run after every power read-back; empty here.
        /// </summary>
        protected virtual void PowerProcessing()
        {

        }

        /// <summary>
        /// Without an ItemFullName, it returns before loading or subscribing, so that name must be
        /// set first. The initial alarm is the one with the latest TripTicks, whereas later storage
        /// events select the most important active alarm through UpdateAlarm.
        /// </summary>
        public void RunAlarms()
        {
            if (string.IsNullOrEmpty(ItemFullName)) return;
            AlarmItem addedAlarm =
                AmbientContext.AlarmStorageContext.Storage.Get(ItemFullName).OrderByDescending(e => e.TripTicks).FirstOrDefault();
            AddAlarm(addedAlarm);

            // These five storage events all funnel into handlers that call UpdateAlarm for this
            // item.
            AmbientContext.AlarmStorageContext.Storage.AddItemEvent += AddItemEventHandler;
            AmbientContext.AlarmStorageContext.Storage.AddItemsEvent += AddItemsEventHandler;
            AmbientContext.AlarmStorageContext.Storage.UpdateItemEvent += UpdateItemEventHandler;
            AmbientContext.AlarmStorageContext.Storage.UpdateItemsEvent += UpdateItemsEventHandler;
            AmbientContext.AlarmStorageContext.Storage.RemovedItemsEvent += RemovedItemsEventHandler;
        }

        /// <summary>
        /// A null item, for example from empty storage, leaves Alarm as it was.
        /// </summary>
        private void AddAlarm(AlarmItem addedAlarm)
        {
            if (addedAlarm != null)
            {
                Alarm = new AlarmItemViewModel(addedAlarm);
            }
        }

        /// <summary>
        /// Recomputes Alarm from every stored item for this faceplate. If there are no items, or
        /// none is active enough for GetMostImportantActiveAlarmItem to return one, Alarm becomes
        /// null. With an empty ItemFullName nothing changes.
        /// </summary>
        protected virtual void UpdateAlarm()
        {
            if(!string.IsNullOrEmpty(ItemFullName))
            {
                var alarms = AmbientContext.AlarmStorageContext.Storage.Get(ItemFullName);
                if (alarms.Any())
                {
                    var alarm = AlarmItem.GetMostImportantActiveAlarmItem(alarms);
                    if (alarm != null)
                    {
                        Alarm = new AlarmItemViewModel(alarm);
                        return;
                    }
                }
                Alarm = null;
            }
        }

        /// <summary>
        /// Builds an unacknowledged, inactive diagnostic event for this item. It carries the
        /// binding's source, the faceplate location and the user name from CommonSettings, and the
        /// caller supplies the message text.
        /// </summary>
        protected AlarmItem CreateBlankMessage(long tripTicks, TagBindingViewModel binding)
        {
            return new AlarmItem {
                ItemFullName = this.ItemFullName,
                Priority = AlarmPriority.Diagnostic,
                State = AlarmState.Unacknowledged,
                Status = AlarmStatus.Inactive,
                Shelve = AlarmShelve.Unshelved,
                Location = Location,
                Source = binding.Source,
                Condition = AlarmCondition.Event,
                TripTicks = tripTicks,
                Username = CommonSettings.Username
            };
        }
        /// <summary>
        /// Logs an operator action into alarm storage as "&lt;command type&gt; = &lt;value&gt;",
        /// e.g. "ModeChange = " followed by the mode code. The teal and white colours are stored in
        /// Color.ToString form.
        /// </summary>
        protected virtual void AddMessage(ControlCommandTypes controlCommandType, IComparable value, long tripTicks, TagBindingViewModel binding)
        {
            var msg = CreateBlankMessage(tripTicks, binding);
            msg.Message = $"{controlCommandType} = {value}";
            msg.BackgroundColor = Colors.Teal.ToString();
            msg.ForegroundColor = Colors.White.ToString();
            AmbientContext.AlarmStorageContext.Storage.Add(msg);
        }

        /// <summary>
        /// Empty hooks for derived view-models.
        /// </summary>
        public virtual void InitActions()
        {

        }

        public virtual void ClearActions()
        {

        }

        /// <summary>
        /// Builds trend variables in SV, PV, MV order, only for bindings that are checked and have
        /// a scale. SV (blue) and PV (green) take their plot limits from the scale. MV (violet)
        /// always plots 0..100, whatever its scale.
        /// </summary>
        public virtual List<CurrentTrendVariable> GetTrendItems()
        {
            var result = new List<CurrentTrendVariable>();
            if (SVBinding.IsChecked && SVBinding.Scale != null)
            {
                var sv = new CurrentTrendVariable(SVBinding.Source, SVBinding.CurrentBinding.GetParameter(), string.Empty, SVBinding.Scale.MeasureUnit)
                {
                    IsDisplayedOnPlot = true,
                    High = SVBinding.Scale.Maximum,
                    Low = SVBinding.Scale.Minimum,
                    TrendColor = Colors.Blue
                };
                sv.SetFormat(SVBinding.Scale.Format);
                result.Add(sv);
            }

            if (PVBinding.IsChecked && PVBinding.Scale != null)
            {
                var pv = new CurrentTrendVariable(PVBinding.Source, PVBinding.CurrentBinding.GetParameter(), string.Empty, PVBinding.Scale.MeasureUnit)
                {
                    IsDisplayedOnPlot = true,
                    High = PVBinding.Scale.Maximum,
                    Low = PVBinding.Scale.Minimum,
                    TrendColor = Colors.Green
                };
                pv.SetFormat(PVBinding.Scale.Format);
                result.Add(pv);
            }

            if (MVBinding.IsChecked && MVBinding.Scale != null)
            {
                var mv = new CurrentTrendVariable(MVBinding.Source, MVBinding.CurrentBinding.GetParameter(), string.Empty, MVBinding.Scale.MeasureUnit)
                {
                    IsDisplayedOnPlot = true,
                    High = 100,
                    Low = 0,
                    TrendColor = Colors.Violet
                };
                mv.SetFormat(MVBinding.Scale.Format);
                result.Add(mv);
            }

            return result;
        }

        public virtual BaseControlProcess GetModel()
        {
            return _baseModel;
        }

        /// <summary>
        /// Maps F1 to F12 onto the ExecuteCommand of the first FuncKey with that key. A key absent
        /// from the list leaves its command null. A null list throws from FirstOrDefault.
        /// </summary>
        public void InitFuncKeyCommands(List<FuncKey> funcKeys)
        {
            F1Command = GetFuncKeyCommand(Key.F1, funcKeys);
            F2Command = GetFuncKeyCommand(Key.F2, funcKeys);
            F3Command = GetFuncKeyCommand(Key.F3, funcKeys);
            F4Command = GetFuncKeyCommand(Key.F4, funcKeys);
            F5Command = GetFuncKeyCommand(Key.F5, funcKeys);
            F6Command = GetFuncKeyCommand(Key.F6, funcKeys);
            F7Command = GetFuncKeyCommand(Key.F7, funcKeys);
            F8Command = GetFuncKeyCommand(Key.F8, funcKeys);
            F9Command = GetFuncKeyCommand(Key.F9, funcKeys);
            F10Command = GetFuncKeyCommand(Key.F10, funcKeys);
            F11Command = GetFuncKeyCommand(Key.F11, funcKeys);
            F12Command = GetFuncKeyCommand(Key.F12, funcKeys);
        }

        private ICommand GetFuncKeyCommand(Key funcKey, List<FuncKey> funcKeys)
        {
            FuncKey fKey = funcKeys.FirstOrDefault(e => e.KeyValue == funcKey);
            return fKey?.ViewModel.ExecuteCommand;
        }

        /// <summary>
        /// MOSEnabled is changed through SetValue, not its setter, so a state that came from a tag
        /// read is not written back to the MOS tag.
        /// </summary>
        protected virtual void MOSActivate()
        {
            MOSColor = Colors.Orange;
            SetValue(ref _mosEnabled, true, nameof(MOSEnabled));
            _isMaintenanceMode = true;
        }

        protected virtual void MOSInactivate()
        {
            MOSColor = Colors.Transparent;
            SetValue(ref _mosEnabled, false, nameof(MOSEnabled));
            _isMaintenanceMode = false;
        }

        /// <summary>
        /// Runs each open panel's cancel command; the null-conditional calls skip panels that are
        /// not open. Every execute handler shown calls this before opening its own panel.
        /// </summary>
        protected void CloseAllChangePanels()
        {
            ChangeMode?.CancelChangeModeCommand.Execute(null);
            ChangeSetpoint?.CancelChangeSetpointCommand.Execute(null);
            ChangeValue?.CancelChangeValueCommand.Execute(null);
            ChangeCommand?.CancelChangeCommandCommand.Execute(null);
            PumpCommand?.CancelPumpCommand.Execute(null);
            Switch?.CancelSwitchCommand.Execute(null);
        }

        #region Properties
        public string Title { get; protected set; }
        /// <summary>
        /// Passes straight through to the model and notifies; Title is not refreshed.
        /// </summary>
        public string Name
        {
            get => _baseModel.Name;
            set
            {
                _baseModel.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => _baseModel.Description;
            set
            {
                _baseModel.Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public GroupIndicatorViewModel GroupIndicator { get; private set; }

        #region Scope

        /// <summary>
        /// The four page flags act like radio buttons. Setting one to true sets the other three to
        /// false, and setting one to false changes nothing else, so the cascade stops after one
        /// level. For example, setting SelectedTrendsPage true sets SelectedHomePage false, and
        /// that false assignment triggers no further changes. The home page starts selected.
        /// </summary>
        private bool _selectedHomePage = true;
        public bool SelectedHomePage
        {
            get => _selectedHomePage;
            set
            {
                _selectedHomePage = value;
                OnPropertyChanged(nameof(SelectedHomePage));
                if (_selectedHomePage)
                {
                    SelectedParametersPage = false;
                    SelectedLimitsPage = false;
                    SelectedTrendsPage = false;
                }
            }
        }

        public bool SelectedParametersPage
        {
            get => _selectedParametersPage;
            set
            {
                _selectedParametersPage = value;
                OnPropertyChanged(nameof(SelectedParametersPage));
                if (_selectedParametersPage)
                {
                    SelectedHomePage = false;
                    SelectedLimitsPage = false;
                    SelectedTrendsPage = false;
                }
            }
        }

        public bool SelectedLimitsPage
        {
            get => _selectedLimitsPage;
            set
            {
                _selectedLimitsPage = value;
                OnPropertyChanged(nameof(SelectedLimitsPage));
                if (_selectedLimitsPage)
                {
                    SelectedHomePage = false;
                    SelectedParametersPage = false;
                    SelectedTrendsPage = false;
                }
            }
        }

        public bool SelectedTrendsPage
        {
            get => _selectedTrendsPage;
            set
            {
                _selectedTrendsPage = value;
                OnPropertyChanged(nameof(SelectedTrendsPage));
                if (_selectedTrendsPage)
                {
                    SelectedHomePage = false;
                    SelectedParametersPage = false;
                    SelectedLimitsPage = false;
                }
            }
        }

        private bool _selectedParametersPage = false;
        private bool _selectedLimitsPage = false;
        private bool _selectedTrendsPage = false;

        /// <summary>
        /// All pages are disallowed here; derived faceplates override whichever they support.
        /// </summary>
        public virtual bool IsAllowedLimitsPage => false;
        public virtual bool IsAllowedParametersPage => false;
        public virtual bool IsAllowedTrendsPage => false;

        #endregion
        #region Mode
        /// <summary>
        /// Gates the SelectedMode and SelectedRMode setters and the mode-change command; mode
        /// read-backs from the tag are not gated.
        /// </summary>
        public bool IsModeChangable
        {
            get => _baseModel.IsModeChangable;
            set
            {
                _baseModel.IsModeChangable = value;
                OnPropertyChanged(nameof(IsModeChangable));
            }
        }
        /// <summary>
        /// When true, every tag write made by a mode, remote-mode or valve-command change is also
        /// logged through AddMessage.
        /// </summary>
        public bool IsEnabledAlarmsLog
        {
            get => _baseModel.IsEnabledAlarmsLog;
            set
            {
                _baseModel.IsEnabledAlarmsLog = value;
                OnPropertyChanged(nameof(IsEnabledAlarmsLog));
            }
        }
        public TagBindingViewModel PVBinding { get; set; }
        public TagBindingViewModel SVBinding { get; set; }
        public TagBindingViewModel MVBinding { get; set; }
        public TagBindingViewModel MDBinding { get; set; }
        public TagBindingViewModel MOSBinding { get; set; }
        public string PVSource
        {
            get => _baseModel.PVSource;
            set
            {
                _baseModel.PVSource = value;
                OnPropertyChanged(nameof(PVSource));
            }
        }
        public string SVSource
        {
            get => _baseModel.SVSource;
            set
            {
                _baseModel.SVSource = value;
                OnPropertyChanged(nameof(SVSource));
            }
        }
        public string MVSource
        {
            get => _baseModel.MVSource;
            set
            {
                _baseModel.MVSource = value;
                OnPropertyChanged(nameof(MVSource));
            }
        }
        public string MDSource
        {
            get => _baseModel.MDSource;
            set
            {
                _baseModel.MDSource = value;
                OnPropertyChanged(nameof(MDSource));
            }
        }
        public string MOSSource
        {
            get => _baseModel.MOSSource;
            set
            {
                _baseModel.MOSSource = value;
                OnPropertyChanged(nameof(MOSSource));
            }
        }
        /// <summary>
        /// Mode view-models come from the model's state objects, and their Code values are what
        /// gets written to and read from the mode tags.
        /// </summary>
        public TextDiscreteStateViewModel MANMode => _baseModel.MANMode.ViewModel;
        public TextDiscreteStateViewModel AUTOMode => _baseModel.AUTOMode.ViewModel;
        public TextDiscreteStateViewModel CASMode => _baseModel.CASMode.ViewModel;
        public List<TextDiscreteStateViewModel> ModeItems { get; private set; }
        protected TextDiscreteStateViewModel _selectedMode;
        /// <summary>
        /// Ignores the assignment when modes are not changeable or the value is unchanged.
        /// Otherwise it stores the mode and writes its code to the MD tag, logging it when enabled;
        /// a null mode is stored but not written. The three derived mode flags are then
        /// re-notified.
        /// </summary>
        public virtual TextDiscreteStateViewModel SelectedMode
        {
            get => _selectedMode;
            set
            {
                if (IsModeChangable && value != _selectedMode)
                {
                    SetValue(ref _selectedMode, value, nameof(SelectedMode));
                    if (MDBinding.IsSet && _selectedMode != null)
                    {
                        ServiceContext.DataAccessProvider.Write(MDBinding.CurrentBinding, _selectedMode.Code);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.ModeChange, _selectedMode.Code, DateTime.Now.Ticks, MDBinding);
                        }
                    }

                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                    OnPropertyChanged(nameof(IsCasModeSelected));
                }
            }
        }
        /// <summary>
        /// Local or Detach remote mode suppresses all three mode flags. For example, with MAN
        /// selected and Local active, IsManModeSelected is false.
        /// </summary>
        public virtual bool IsManModeSelected => SelectedMode == MANMode && !IsLocalModeSelected && !IsDetachModeSelected;
        public virtual bool IsAutoModeSelected => SelectedMode == AUTOMode && !IsLocalModeSelected && !IsDetachModeSelected;
        public virtual bool IsCasModeSelected => SelectedMode == CASMode && !IsLocalModeSelected && !IsDetachModeSelected;

        public TagBindingViewModel RModeBinding { get; set; }
        public string RModeSource
        {
            get => _baseModel.RModeSource;
            set
            {
                _baseModel.RModeSource = value;
                OnPropertyChanged(nameof(RModeSource));
            }
        }
        public TextDiscreteStateViewModel RemoteMode => _baseModel.RemoteMode.ViewModel;
        public TextDiscreteStateViewModel LocalMode => _baseModel.LocalMode.ViewModel;
        public TextDiscreteStateViewModel DetachMode => _baseModel.DetachMode.ViewModel;
        public List<TextDiscreteStateViewModel> RModeItems { get; private set; }
        protected TextDiscreteStateViewModel _selectedRMode;
        /// <summary>
        /// Same rules as SelectedMode, writing to the RMode tag. It also re-notifies the
        /// MAN/AUTO/CAS flags because they depend on the remote mode.
        /// </summary>
        public TextDiscreteStateViewModel SelectedRMode
        {
            get => _selectedRMode;
            set
            {
                if (IsModeChangable && value != _selectedRMode)
                {
                    SetValue(ref _selectedRMode, value, nameof(SelectedRMode));
                    if (RModeBinding.IsSet && _selectedRMode != null)
                    {
                        ServiceContext.DataAccessProvider.Write(RModeBinding.CurrentBinding, _selectedRMode.Code);
                        if (IsEnabledAlarmsLog)
                        {
                            AddMessage(ControlCommandTypes.ModeChange, _selectedRMode.Code, DateTime.Now.Ticks, RModeBinding);
                        }
                    }
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));
                    OnPropertyChanged(nameof(IsManModeSelected));
                    OnPropertyChanged(nameof(IsAutoModeSelected));
                    OnPropertyChanged(nameof(IsCasModeSelected));
                }
            }
        }
        public virtual bool IsRemoteModeSelected => SelectedRMode == RemoteMode;
        public virtual bool IsLocalModeSelected => SelectedRMode == LocalMode;
        public virtual bool IsDetachModeSelected => SelectedRMode == DetachMode;

        #endregion
        #region ManualControl
        /// <summary>
        /// The command colours and texts are read by SwitchValveCommand when the current valve
        /// command changes.
        /// </summary>
        public Color OpenCommandColor
        {
            get => _baseModel.OpenCommandColor;
            set
            {
                _baseModel.OpenCommandColor = value;
                OnPropertyChanged(nameof(OpenCommandColor));
            }
        }
        public Color CloseCommandColor
        {
            get => _baseModel.CloseCommandColor;
            set
            {
                _baseModel.CloseCommandColor = value;
                OnPropertyChanged(nameof(CloseCommandColor));
            }
        }
        public Color StopCommandColor
        {
            get => _baseModel.StopCommandColor;
            set
            {
                _baseModel.StopCommandColor = value;
                OnPropertyChanged(nameof(StopCommandColor));
            }
        }
        public Color DetachCommandColor
        {
            get => _baseModel.DetachCommandColor;
            set
            {
                _baseModel.DetachCommandColor = value;
                OnPropertyChanged(nameof(DetachCommandColor));
            }
        }
        public string OpeningText
        {
            get => _baseModel.OpeningText;
            set
            {
                _baseModel.OpeningText = value;
                OnPropertyChanged(nameof(OpeningText));
            }
        }
        public string ClosingText
        {
            get => _baseModel.ClosingText;
            set
            {
                _baseModel.ClosingText = value;
                OnPropertyChanged(nameof(ClosingText));
            }
        }
        public string StoppingText
        {
            get => _baseModel.StoppingText;
            set
            {
                _baseModel.StoppingText = value;
                OnPropertyChanged(nameof(StoppingText));
            }
        }
        public string NoCommandText
        {
            get => _baseModel.NoCommandText;
            set
            {
                _baseModel.NoCommandText = value;
                OnPropertyChanged(nameof(NoCommandText));
            }
        }
        public TagBindingViewModel OutBinding { get; set; }
        public string OutSource
        {
            get => _baseModel.OutSource;
            set
            {
                _baseModel.OutSource = value;
                OnPropertyChanged(nameof(OutSource));
            }
        }
        /// <summary>
        /// The two change-value panel settings pass straight through to the model.
        /// </summary>
        public double MaxPercentageStepInChangeValuePanel
        {
            get => _baseModel.MaxPercentageStepInChangeValuePanel;
            set
            {
                _baseModel.MaxPercentageStepInChangeValuePanel = value;
                OnPropertyChanged(nameof(MaxPercentageStepInChangeValuePanel));
            }
        }
        public bool IsPercentageChangeValuePanel
        {
            get => _baseModel.IsPercentageChangeValuePanel;
            set
            {
                _baseModel.IsPercentageChangeValuePanel = value;
                OnPropertyChanged(nameof(IsPercentageChangeValuePanel));
            }
        }
        public TagBindingViewModel BlockCommandBinding { get; set; }
        public string BlockCommandSource
        {
            get => _baseModel.BlockCommandSource;
            set
            {
                _baseModel.BlockCommandSource = value;
                OnPropertyChanged(nameof(BlockCommandSource));
            }
        }

        public TagBindingViewModel PowerBinding { get; set; }
        public string PowerSource
        {
            get => _baseModel.PowerSource;
            set
            {
                _baseModel.PowerSource = value;
                OnPropertyChanged(nameof(PowerSource));
            }
        }

        protected ValveCommands _currentCommand;
        /// <summary>
        /// Only a different value has any effect. SwitchValveCommand then stores it and updates
        /// colour and text, after which the four Is*Command flags are re-notified. Assigning the
        /// current value does nothing.
        /// </summary>
        public ValveCommands CurrentCommand
        {
            get => _currentCommand;
            set
            {
                if (_currentCommand != value)
                {
                    SwitchValveCommand(value);
                    OnPropertyChanged(nameof(IsOpenCommand));
                    OnPropertyChanged(nameof(IsCloseCommand));
                    OnPropertyChanged(nameof(IsStopCommand));
                    OnPropertyChanged(nameof(IsNoCommand));
                }
            }
        }

        public Color CurrentCommandColor
        {
            get => _currentCommandColor;
            protected set
            {
                _currentCommandColor = value;
                OnPropertyChanged(nameof(CurrentCommandColor));
            }
        }

        public string CurrentCommandText
        {
            get => _currentCommandText;
            protected set
            {
                _currentCommandText = value;
                OnPropertyChanged(nameof(CurrentCommandText));
            }
        }

        public bool IsOpenCommand => CurrentCommand == ValveCommands.Open;
        public bool IsCloseCommand => CurrentCommand == ValveCommands.Close;
        public bool IsStopCommand => CurrentCommand == ValveCommands.Stop;
        public bool IsNoCommand => CurrentCommand == ValveCommands.NoCommand;
        private bool _hasBlockCommand;

        /// <summary>
        /// True only when the block tag reads exactly 1.
        /// </summary>
        public bool HasBlockCommand
        {
            get => _hasBlockCommand;
            protected set
            {
                _hasBlockCommand = value;
                OnPropertyChanged(nameof(HasBlockCommand));
            }
        }

        private bool _hasPower;

        /// <summary>
        /// True when no power tag is set or the tag reads 0, false when it reads 1.
        /// </summary>
        public bool HasPower
        {
            get => _hasPower;
            private set
            {
                _hasPower = value;
                OnPropertyChanged(nameof(HasPower));
            }
        }

        #endregion
        /// <summary>
        /// Kind flags are all false here; each derived faceplate overrides the one that identifies
        /// it.
        /// </summary>
        public virtual bool IsSPID => false;
        public virtual bool IsAnalogControl => false;
        public virtual bool IsDiscreteControl => false;
        public virtual bool IsElectroValve01 => false;
        public virtual bool IsElectroValve02 => false;
        public virtual bool IsRegValve01 => false;
        public virtual bool IsRegValve02 => false;
        public virtual bool IsPump01 => false;
        public virtual bool IsPump02 => false;
        public virtual bool IsAVO01 => false;
        public virtual bool IsCustomValve01 => false;
        public virtual bool IsLouvers01 => false;

        /// <summary>
        /// Key for every alarm storage lookup. The event handlers compare it with string.Equals,
        /// which is ordinal and case-sensitive.
        /// </summary>
        public string ItemFullName { get; set; }
        public string Location { get; set; }
        protected IAlarmItemViewModel _alarm;
        /// <summary>
        /// AlarmChanged is raised on every assignment, even when the value does not change.
        /// </summary>
        public virtual IAlarmItemViewModel Alarm
        {
            get => _alarm;
            set
            {
                SetValue(ref _alarm, value, nameof(Alarm));
                OnAlarmChanged(value);
            }
        }
        /// <summary>
        /// Optional; ResetState resets it only when it is set.
        /// </summary>
        public CurrentTrendsViewModel Trend { get; set; }
        private bool _mosEnabled;
        /// <summary>
        /// On a real change, writes 1 or 0 to the MOS tag if one is configured. MOSActivate and
        /// MOSInactivate bypass this setter, so read-backs do not echo to the tag.
        /// </summary>
        public bool MOSEnabled
        {
            get => _mosEnabled;
            set
            {
                if (value != _mosEnabled)
                {
                    _mosEnabled = value;
                    OnPropertyChanged(nameof(MOSEnabled));
                    if (MOSBinding.IsSet)
                    {
                        ServiceContext.DataAccessProvider.Write(MOSBinding.CurrentBinding, _mosEnabled ? MOS_ACTIVE_CODE : MOS_INACTIVE_CODE);
                    }
                }
            }
        }
        public Color MOSColor
        {
            get => _mosColor;
            set
            {
                _mosColor = value;
                OnPropertyChanged(nameof(MOSColor));
            }
        }
        public int MOSActiveCode => MOS_ACTIVE_CODE;
        public int MOSInactiveCode => MOS_INACTIVE_CODE;
        private bool _isPinned;
        /// <summary>
        /// On change, pins or unpins whichever window is under the mouse at that moment. If no
        /// window is found, only the flag changes.
        /// </summary>
        public bool IsPinned
        {
            get => _isPinned;
            set
            {
                if (_isPinned != value)
                {
                    _isPinned = value;
                    OnPropertyChanged(nameof(IsPinned));
                    Window windowFromMousePosition = WindowsHelper.GetWindowFromMousePosition();
                    if (windowFromMousePosition != null)
                    {
                        if (_isPinned)
                        {
                            FaceplateWindowSlot.Pin(windowFromMousePosition);
                        }
                        else
                        {
                            FaceplateWindowSlot.Unpin(windowFromMousePosition);
                        }
                    }
                }
            }
        }
        private bool _isPinnable;
        /// <summary>
        /// A pinned faceplate always reports itself pinnable, whatever the stored flag says.
        /// </summary>
        public bool IsPinnable
        {
            get => _isPinnable || IsPinned;
            set
            {
                if (_isPinnable != value)
                {
                    _isPinnable = value;
                    OnPropertyChanged(nameof(IsPinnable));
                }
            }
        }
        /// <summary>
        /// Mirrors the MOS state; only MOSActivate and MOSInactivate change it, and ResetState
        /// leaves it alone.
        /// </summary>
        protected bool _isMaintenanceMode = false;

        #region Состояния конкретного элемента мнемосхемы. Содержат удобную команду для принудительного закрытия

        /// <summary>
        /// Each panel property pairs with an Is*State flag that is true while the panel object
        /// exists. The flags are re-notified on every assignment and gate the matching commands'
        /// CanExecute.
        /// </summary>
        public bool IsChangeModeState => ChangeMode != null;
        private ChangeModeViewModel _changeModeViewModel;
        public ChangeModeViewModel ChangeMode
        {
            get => _changeModeViewModel;
            set
            {
                _changeModeViewModel = value;
                OnPropertyChanged(nameof(ChangeMode));
                OnPropertyChanged(nameof(IsChangeModeState));
            }
        }

        public bool IsChangeSetpointState => ChangeSetpoint != null;
        private ChangeSetpointViewModel _changeSetpointViewModel;
        public ChangeSetpointViewModel ChangeSetpoint
        {
            get => _changeSetpointViewModel;
            set
            {
                _changeSetpointViewModel = value;
                OnPropertyChanged(nameof(ChangeSetpoint));
                OnPropertyChanged(nameof(IsChangeSetpointState));
            }
        }

        public bool IsChangeValueState => ChangeValue != null;
        /// <summary>
        /// Tells apart which binding the open value panel edits, by comparing its
        /// ValueChangedBinding with SVBinding or MVBinding.
        /// </summary>
        public bool IsChangeSPValueState => ChangeValue != null && ChangeValue.ValueChangedBinding == SVBinding;
        public bool IsChangeMVValueState => ChangeValue != null && ChangeValue.ValueChangedBinding == MVBinding;
        private ChangeValueViewModel _changeValue;
        public ChangeValueViewModel ChangeValue
        {
            get => _changeValue;
            set
            {
                _changeValue = value;
                OnPropertyChanged(nameof(ChangeValue));
                OnPropertyChanged(nameof(IsChangeValueState));
                OnPropertyChanged(nameof(IsChangeSPValueState));
                OnPropertyChanged(nameof(IsChangeMVValueState));
            }
        }

        public bool IsChangeCommandState => ChangeCommand != null;
        private ChangeCommandViewModel _changeCommand;
        public ChangeCommandViewModel ChangeCommand
        {
            get => _changeCommand;
            set
            {
                _changeCommand = value;
                OnPropertyChanged(nameof(ChangeCommand));
                OnPropertyChanged(nameof(IsChangeCommandState));
            }
        }

        public bool IsPumpCommandState => PumpCommand != null;
        private PumpCommandViewModel _pumpCommand;
        public PumpCommandViewModel PumpCommand
        {
            get => _pumpCommand;
            set
            {
                _pumpCommand = value;
                OnPropertyChanged(nameof(PumpCommand));
                OnPropertyChanged(nameof(IsPumpCommandState));
            }
        }

        public bool IsSwitchState => Switch != null;
        private SwitchViewModel _switch;
        public SwitchViewModel Switch
        {
            get => _switch;
            set
            {
                _switch = value;
                OnPropertyChanged(nameof(Switch));
                OnPropertyChanged(nameof(IsSwitchState));
            }
        }
        #endregion
        #endregion

        #region Commands
        public ICommand AcknowledgeCommand { get; set; }
        public ICommand F1Command { get; private set; }
        public ICommand F2Command { get; private set; }
        public ICommand F3Command { get; private set; }
        public ICommand F4Command { get; private set; }
        public ICommand F5Command { get; private set; }
        public ICommand F6Command { get; private set; }
        public ICommand F7Command { get; private set; }
        public ICommand F8Command { get; private set; }
        public ICommand F9Command { get; private set; }
        public ICommand F10Command { get; private set; }
        public ICommand F11Command { get; private set; }
        public ICommand F12Command { get; private set; }

        public ICommand ChangeModeCommand { get; private set; }

        public ICommand ChangeSetpointCommand { get; private set; }

        public ICommand ChangeValueCommand { get; private set; }
        public ICommand ChangeCommandCommand { get; private set; }
        public ICommand PumpCommandCommand { get; private set; }
        public ICommand ChangeImitationModeCommand { get; private set; }
        public ICommand ContextMenuOpenCommand { get; private set; }
        #endregion

        #region Command handlers
        /// <summary>
        /// Works only in the viewer, and only for an unacknowledged alarm on a named item.
        /// Acknowledgement goes to the storage for the whole ItemFullName, not to the single
        /// displayed alarm.
        /// </summary>
        protected virtual void Acknowledge(object parameter)
        {
            if (Alarm == null) return;
            if (BaseViewModel.UsedInViewer)
            {
                if (Alarm.State == AlarmState.Unacknowledged && !string.IsNullOrEmpty(ItemFullName))
                {
                    AmbientContext.AlarmStorageContext.Storage.Acknowledge(ItemFullName);
                }
            }
        }

        private bool CanAcknowledge(object parameter)
        {
            return Alarm != null && Alarm.State == AlarmState.Unacknowledged;
        }

        /// <summary>
        /// Any other open panel is cancelled before the mode panel is created with this view-model
        /// as its owner.
        /// </summary>
        protected virtual void ExecuteChangeModeCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                ChangeMode = new ChangeModeViewModel(this);
            }
        }

        private void ExecuteChangeSetpointCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                ChangeSetpoint = new ChangeSetpointViewModel(this);
            }
        }

        /// <summary>
        /// False while a value panel is open. In CAS mode, a request whose parameter is the string
        /// "SP" is refused, while "MV", any other name or a non-string parameter is allowed.
        /// </summary>
        protected virtual bool CanChangeValue(object parameter)
        {
            if (!IsChangeValueState)
            {
                if (SelectedMode == CASMode && parameter is string valueName && valueName.Equals(SPName))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        private void ExecuteChangeCommandCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                ChangeCommand = new ChangeCommandViewModel(this);
            }
        }

        /// <summary>
        /// Refused while the command panel is open, or when AUTO is both selected and enabled. With
        /// AUTO selected but disabled, the command is still allowed.
        /// </summary>
        private bool CanChangeCommandCommand(object parameter)
        {
            if (!IsChangeCommandState)
            {
                if (SelectedMode == AUTOMode && AUTOMode.IsEnabled)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        private void ExecutePumpCommandCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                CloseAllChangePanels();
                PumpCommand = new PumpCommandViewModel(this);
            }
        }

        /// <summary>
        /// Same rule as CanChangeCommandCommand, applied to the pump panel.
        /// </summary>
        private bool CanPumpCommandCommand(object parameter)
        {
            if (!IsPumpCommandState)
            {
                if (SelectedMode == AUTOMode && AUTOMode.IsEnabled)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Allowed only while no switch panel is open.
        /// </summary>
        protected virtual bool CanChangeImitationMode(object parameter)
        {
            if (!IsSwitchState)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the context menu as a modal dialog owned by the window under the mouse, with this
        /// view-model as its data context; the call blocks until the dialog closes.
        /// </summary>
        protected virtual void ExecuteContextMenuOpenCommand(object parameter)
        {
            if (BaseViewModel.UsedInViewer)
            {
                var window = new ContextMenuWindow()
                {
                    Owner = WindowsHelper.GetWindowFromMousePosition(),
                    DataContext = this
                };
                window.ShowDialog();
            }
        }

        protected virtual bool CanExecuteContextMenuOpenCommand(object parameter)
        {
            return true;
        }
        #endregion

        #region Event handlers
        public void OnFaceplateKindChanged()
        {
            FaceplateKindChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The event fires only in the viewer; outside it, alarm changes are silent.
        /// </summary>
        protected void OnAlarmChanged(IAlarmItemViewModel alarm)
        {
            if (BaseViewModel.UsedInViewer)
            {
                AlarmChanged?.Invoke(this, new AlarmChangedEventArgs(alarm));
            }
        }

        /// <summary>
        /// These two use the shared Normal and Failed arguments instead of an alarm item.
        /// </summary>
        protected void OnAlarmChangedToNormal()
        {
            if (BaseViewModel.UsedInViewer)
            {
                AlarmChanged?.Invoke(this, AlarmChangedEventArgs.Normal);
            }
        }

        protected void OnAlarmChangedToFailed()
        {
            if (BaseViewModel.UsedInViewer)
            {
                AlarmChanged?.Invoke(this, AlarmChangedEventArgs.Failed);
            }
        }

        #region Alarm storage
        /// <summary>
        /// Single-item events compare the alarm's item name, and batch events use ContainsItem. A
        /// match recomputes Alarm from storage, so a removal can set it to null.
        /// </summary>
        protected virtual void AddItemEventHandler(object sender, AlarmItemEventArgs e)
        {
            if (e.Alarm.ItemFullName.Equals(ItemFullName))
            {
                UpdateAlarm();
            }
        }

        protected virtual void AddItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            if (e.ContainsItem(ItemFullName))
            {
                UpdateAlarm();
            }
        }

        protected virtual void UpdateItemEventHandler(object sender, AlarmItemEventArgs e)
        {
            if (e.Alarm.ItemFullName.Equals(ItemFullName))
            {
                UpdateAlarm();
            }
        }

        protected virtual void UpdateItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            if (e.ContainsItem(ItemFullName))
            {
                UpdateAlarm();
            }
        }

        protected virtual void RemovedItemsEventHandler(object sender, AlarmItemsEventArgs e)
        {
            if (e.ContainsItem(ItemFullName))
            {
                UpdateAlarm();
            }
        }
        #endregion

        /// <summary>
        /// Maps the read code to an entry in ModeItems; a code with no listed mode, such as a
        /// disabled one, is ignored. The field is set directly, so IsModeChangable is not checked
        /// and nothing is written back.
        /// </summary>
        private void MDReadedHandler(object sender, ValueReadedEventArgs args)
        {
            int code = args.ToInt();
            TextDiscreteStateViewModel newMode = ModeItems.FirstOrDefault(e => e.Code == code);
            if (newMode != null && newMode != _selectedMode)
            {
                SetValue(ref _selectedMode, newMode, nameof(SelectedMode));
                OnPropertyChanged(nameof(IsManModeSelected));
                OnPropertyChanged(nameof(IsAutoModeSelected));
                OnPropertyChanged(nameof(IsCasModeSelected));
            }
        }

        /// <summary>
        /// Zero deactivates MOS, and any other value, for example 2, activates it.
        /// </summary>
        private void MOSReadedHandler(object sender, ValueReadedEventArgs args)
        {
            int status = args.ToInt();
            if (status == MOS_INACTIVE_CODE)
            {
                MOSInactivate();
            }
            else
            {
                MOSActivate();
            }
        }

        /// <summary>
        /// Unlike InitState, a ToInt failure here is not caught.
        /// </summary>
        private void BlockCommandReadedHandler(object sender, ValueReadedEventArgs args)
        {
            int result = args.ToInt();
            HasBlockCommand = result == 1;
        }

        /// <summary>
        /// Values other than 0 and 1 leave HasPower unchanged, but PowerProcessing still runs on
        /// every read.
        /// </summary>
        private void PowerReadedHandler(object sender, ValueReadedEventArgs args)
        {
            int result = args.ToInt();
            switch (result)
            {
                case 0:
                    HasPower = true;
                    break;
                case 1:
                    HasPower = false;
                    break;
            }

            PowerProcessing();
        }
        #endregion

        public override string ToString()
        {
            return "Base";
        }

    }
}
