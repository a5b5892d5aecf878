/*
 * Drives an analog parameter faceplate from two alarm sources. One source is the PV binding's own
 * limits, evaluated with hysteresis on each PV read. The other is an integer code read from the
 * ALM tag and matched against configured codes. Each source keeps its last condition, so alarm
 * storage changes only on a transition, and self conditions can be exported to ALM as codes.
 * Imitation is either outer, through the Imitation and PVImitation tags when granted and bound, or
 * inner, through the base PV binding. Setpoints, acknowledgement and imitation switches are
 * written to their tags.
 */
using System;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Faceplates.MessageInfo.ViewModel;
using Trainer.Helpers;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.MonAnS.ViewModel
{
    /// <summary>
    /// Фейсплейт аналогового параметра MonAnS: значение PV, аварийные сообщения по собственным пределам привязки PV
    /// или по внешнему коду ALM, квитирование (ACK_CMD), передача уставок, внутренняя и внешняя имитация PV.
    /// </summary>
    public sealed class MonAnSControlViewModel : BaseControlProcessViewModel
    {
        /// <summary>
        /// Values written to the Imitation tag: 1 turns outer imitation on and 0 turns it off. On
        /// read, any value other than 1 counts as off.
        /// </summary>
        private const int ImitationEnabledCode = 1;
        private const int ImitationDisabledCode = 0;
        private readonly MonAnSControl _model;
        /// <summary>
        /// Last condition derived from the PV limits. It is compared on each PV read so that alarms
        /// change only on transitions, and GetSelfCondition reads it to apply hysteresis.
        /// </summary>
        private AlarmCondition _selfCondition = AlarmCondition.NORMAL;
        /// <summary>
        /// Last condition decoded from the ALM code, kept apart from the self condition so the two
        /// sources do not hide each other's transitions.
        /// </summary>
        private AlarmCondition _outerCondition = AlarmCondition.NORMAL;
        /// <summary>
        /// Outer imitation flag, set by Imitation tag reads or by the setter; it is returned only
        /// while outer imitation applies.
        /// </summary>
        private bool _isOuterImitationMode;

        public MonAnSControlViewModel(MonAnSControl model, WeakEventsBus eventsBus) : base(model, eventsBus)
        {
            _model = model;
            LimitsMessages = new LimitsMessagesViewModel(model.LimitsMessages);
            AckCmdBinding = new TagBindingViewModel(model.AckCmdSource).Subscribe(source => model.AckCmdSource = source);
            AlmBinding = new TagBindingViewModel(model.AlmSource).Subscribe(source => model.AlmSource = source);
            MaximumBinding = new TagBindingViewModel(model.MaximumSource).Subscribe(source => model.MaximumSource = source);
            HiHiBinding = new TagBindingViewModel(model.HiHiSource).Subscribe(source => model.HiHiSource = source);
            HiBinding = new TagBindingViewModel(model.HiSource).Subscribe(source => model.HiSource = source);
            LoBinding = new TagBindingViewModel(model.LoSource).Subscribe(source => model.LoSource = source);
            LoLoBinding = new TagBindingViewModel(model.LoLoSource).Subscribe(source => model.LoLoSource = source);
            MinimumBinding = new TagBindingViewModel(model.MinimumSource).Subscribe(source => model.MinimumSource = source);
            ImitationBinding = new TagBindingViewModel(model.ImitationSource).Subscribe(source => model.ImitationSource = source);
            PVImitationBinding = new TagBindingViewModel(model.PVImitationSource).Subscribe(source => model.PVImitationSource = source);

            // The flag is read once here: AlmReadedHandler is attached only if outer alarms are
            // enabled at construction, so toggling IsEnabledOuterAlarms later does not attach or
            // detach it.
            RegisterBinding(AlmBinding, IsEnabledExportSelfAlarms, IsEnabledOuterAlarms ? AlmReadedHandler : null);
            RegisterBinding(ImitationBinding, true, ImitationReadedHandler);
            RegisterBinding(PVImitationBinding, true, null);
            // Self-alarm evaluation runs only in the viewer and only if PV is bound at
            // construction; a failed PV read calls OnAlarmChangedToFailed.
            if (BaseViewModel.UsedInViewer && PVBinding.IsSet)
            {
                PVBinding.ValueReaded += PVReadedHandler;
                PVBinding.CurrentBinding.FailedReaded += (sender, args) => OnAlarmChangedToFailed();
            }
        }

        #region Properties
        public TagBindingViewModel AckCmdBinding { get; }
        public TagBindingViewModel AlmBinding { get; }
        public TagBindingViewModel MaximumBinding { get; }
        public TagBindingViewModel HiHiBinding { get; }
        public TagBindingViewModel HiBinding { get; }
        public TagBindingViewModel LoBinding { get; }
        public TagBindingViewModel LoLoBinding { get; }
        public TagBindingViewModel MinimumBinding { get; }
        public TagBindingViewModel ImitationBinding { get; }
        public TagBindingViewModel PVImitationBinding { get; }
        public LimitsMessagesViewModel LimitsMessages { get; }

        /// <summary>
        /// Each wrapper writes straight to the model and raises change notification. NROuter,
        /// HiHiOuter, HiOuter, LoOuter and LoLoOuter are the ALM codes that GetOuterCondition
        /// decodes and PVReadedHandler writes.
        /// </summary>
        public bool IsEnabledSelfAlarms { get => _model.IsEnabledSelfAlarms; set { _model.IsEnabledSelfAlarms = value; OnPropertyChanged(); } }
        public bool IsEnabledExportSelfAlarms { get => _model.IsEnabledExportSelfAlarms; set { _model.IsEnabledExportSelfAlarms = value; OnPropertyChanged(); } }
        public bool IsEnabledSendThresholds { get => _model.IsEnabledSendThresholds; set { _model.IsEnabledSendThresholds = value; OnPropertyChanged(); } }
        public bool IsEnabledOuterAlarms { get => _model.IsEnabledOuterAlarms; set { _model.IsEnabledOuterAlarms = value; OnPropertyChanged(); } }
        public int NROuter { get => _model.NROuter; set { _model.NROuter = value; OnPropertyChanged(); } }
        public int HiHiOuter { get => _model.HiHiOuter; set { _model.HiHiOuter = value; OnPropertyChanged(); } }
        public int HiOuter { get => _model.HiOuter; set { _model.HiOuter = value; OnPropertyChanged(); } }
        public int LoOuter { get => _model.LoOuter; set { _model.LoOuter = value; OnPropertyChanged(); } }
        public int LoLoOuter { get => _model.LoLoOuter; set { _model.LoLoOuter = value; OnPropertyChanged(); } }
        public bool HiHiOuterEnabled { get => _model.HiHiOuterEnabled; set { _model.HiHiOuterEnabled = value; OnPropertyChanged(); } }
        public bool HiOuterEnabled { get => _model.HiOuterEnabled; set { _model.HiOuterEnabled = value; OnPropertyChanged(); } }
        public bool LoOuterEnabled { get => _model.LoOuterEnabled; set { _model.LoOuterEnabled = value; OnPropertyChanged(); } }
        public bool LoLoOuterEnabled { get => _model.LoLoOuterEnabled; set { _model.LoLoOuterEnabled = value; OnPropertyChanged(); } }
        public bool OuterImitationGranted { get => _model.OuterImitationGranted; set { _model.OuterImitationGranted = value; OnPropertyChanged(); } }
        public bool InnerImitationGranted { get => _model.InnerImitationGranted; set { _model.InnerImitationGranted = value; OnPropertyChanged(); } }

        /// <summary>
        /// Имитация: внешняя (тег Imitation, имитируемое значение в PVImitation), если она разрешена и привязана,
        /// иначе внутренняя (значение PV задаётся в привязке).
        /// </summary>
        public override bool IsImitationMode
        {
            // While outer imitation applies, the flag reflects the Imitation tag or the last value
            // set, not the PV binding's own imitation state.
            get => IsOuterImitation ? _isOuterImitationMode : base.IsImitationMode;
            set
            {
                // The outer path writes 1 or 0 to the Imitation tag and logs the operator action.
                // It then updates the local flag at once instead of waiting for the tag read. If
                // neither outer nor inner imitation is granted, the set is ignored.
                if (IsOuterImitation)
                {
                    WriteValue(ImitationBinding, value ? ImitationEnabledCode : ImitationDisabledCode);
                    AddActionMessage(value ? "Имитация включена" : "Имитация отключена", ImitationBinding);
                    SetOuterImitationMode(value);
                }
                else if (InnerImitationGranted)
                {
                    base.IsImitationMode = value;
                }
            }
        }

        public override bool IsAllowedLimitsPage => true;
        public override bool IsAllowedParametersPage => true;
        public override bool IsAllowedTrendsPage => true;
        public override bool IsAnalogControl => true;

        /// <summary>
        /// Outer imitation needs both the grant and a bound Imitation tag; otherwise
        /// IsImitationMode falls back to the inner path.
        /// </summary>
        private bool IsOuterImitation => OuterImitationGranted && ImitationBinding.IsSet;
        #endregion

        /// <summary>
        /// Передать уставки (пределы и шкалу привязки PV) в теги HiHi/Hi/Lo/LoLo/Maximum/Minimum.
        /// </summary>
        public override void WriteSetpointsToServer()
        {
            // Nothing is sent unless sending is enabled and PV is bound. Limits are skipped when
            // the PV binding has none, but Maximum and Minimum from the PV scale are still
            // written.
            if (IsEnabledSendThresholds && PVBinding.IsSet)
            {
                var limits = PVBinding.CurrentBinding.Limits;
                if (limits != null)
                {
                    WriteValue(HiHiBinding, limits.HiHi);
                    WriteValue(HiBinding, limits.Hi);
                    WriteValue(LoBinding, limits.Lo);
                    WriteValue(LoLoBinding, limits.LoLo);
                }
                WriteValue(MaximumBinding, PVBinding.Scale.Maximum);
                WriteValue(MinimumBinding, PVBinding.Scale.Minimum);
            }
        }

        public override void ResetState()
        {
            // Both stored conditions return to NORMAL, so the next abnormal reading raises its
            // alarm again. Inner imitation is switched off on the PV binding; outer imitation is
            // cleared only locally, and nothing is written to the Imitation tag.
            base.ResetState();
            _selfCondition = AlarmCondition.NORMAL;
            _outerCondition = AlarmCondition.NORMAL;
            if (PVBinding.IsSet)
            {
                PVBinding.CurrentBinding.IsImitationMode = false;
            }
            SetOuterImitationMode(false);
        }

        protected override void Acknowledge(object parameter)
        {
            base.Acknowledge(parameter);
            // Besides the base acknowledgement, the viewer writes 1 to the ACK_CMD tag.
            if (BaseViewModel.UsedInViewer)
            {
                WriteValue(AckCmdBinding, 1);
            }
        }

        /// <summary>
        /// PV can be changed by hand only while imitation is on, in either mode.
        /// </summary>
        protected override bool CanChangeValue(object parameter) => base.CanChangeValue(parameter) && IsImitationMode;

        protected override void ExecuteChangeValue(object parameter)
        {
            // In outer imitation, the change panel edits the PVImitation tag under the PV name
            // instead of the PV binding itself.
            if (BaseViewModel.UsedInViewer && IsOuterImitation)
            {
                CloseAllChangePanels();
                OpenChangeValue(new OriginChangeValueViewModel(PVName, PVImitationBinding, this));
            }
            else
            {
                base.ExecuteChangeValue(parameter);
            }
        }

        /// <summary>
        /// Imitation can be toggled when outer imitation applies, or when inner imitation is
        /// granted and PV is bound; &amp;&amp; binds tighter than ||.
        /// </summary>
        protected override bool CanChangeImitationMode(object parameter) =>
            base.CanChangeImitationMode(parameter) && (IsOuterImitation || InnerImitationGranted && PVBinding.IsSet);

        /// <summary>
        /// Raises the IsImitationMode change so views refresh, even though the base imitation value
        /// is not touched.
        /// </summary>
        private void SetOuterImitationMode(bool value)
        {
            _isOuterImitationMode = value;
            OnPropertyChanged(nameof(IsImitationMode));
        }

        /// <summary>
        /// Состояние по пределам привязки PV; уход из состояния - с учётом гистерезиса.
        /// </summary>
        private AlarmCondition GetSelfCondition(double pv, DataAccess.CommonBinding.AlarmLimits limits)
        {
            // Hysteresis widens a limit only while its own condition is held, so the value must
            // move back past limit ± hysteresis to leave it. Holding HH also widens the Hi check,
            // and holding LL widens the Lo check. Example: Hi is 80 and hysteresis is 2. With HI
            // held, pv 79 stays HI (79 ≥ 78); from NORMAL, pv 79 gives NORMAL.
            double hysteresis = limits.HisteresisEnabled ? limits.Histeresis : 0;
            bool Above(double limit, AlarmCondition held) => pv >= limit - (_selfCondition == held || _selfCondition == AlarmCondition.HH ? hysteresis : 0);
            bool Below(double limit, AlarmCondition held) => pv <= limit + (_selfCondition == held || _selfCondition == AlarmCondition.LL ? hysteresis : 0);

            // Checks run in the order HH, HI, LL, LO, so the most severe enabled limit wins. With
            // HiHi 90 and Hi 80, pv 95 gives HH. If limits overlap, a high condition wins over a
            // low one.
            if (limits.HiHiEnabled && Above(limits.HiHi, AlarmCondition.HH))
            {
                return AlarmCondition.HH;
            }
            if (limits.HiEnabled && Above(limits.Hi, AlarmCondition.HI))
            {
                return AlarmCondition.HI;
            }
            if (limits.LoLoEnabled && Below(limits.LoLo, AlarmCondition.LL))
            {
                return AlarmCondition.LL;
            }
            if (limits.LoEnabled && Below(limits.Lo, AlarmCondition.LO))
            {
                return AlarmCondition.LO;
            }
            return AlarmCondition.NORMAL;
        }

        /// <summary>
        /// Состояние по внешнему коду ALM.
        /// </summary>
        private AlarmCondition GetOuterCondition(int code)
        {
            // Codes must match exactly and are checked in the order HH, HI, LO, LL, so if two
            // enabled codes are equal the first one wins. Any unmatched code, NROuter included,
            // means NORMAL.
            if (HiHiOuterEnabled && code == HiHiOuter) return AlarmCondition.HH;
            if (HiOuterEnabled && code == HiOuter) return AlarmCondition.HI;
            if (LoOuterEnabled && code == LoOuter) return AlarmCondition.LO;
            if (LoLoOuterEnabled && code == LoLoOuter) return AlarmCondition.LL;
            return AlarmCondition.NORMAL;
        }

        /// <summary>
        /// Перевести аварийные сообщения источника в состояние condition: поднять HH/HI/LO/LL
        /// или сделать неактивными сообщения при возврате в норму.
        /// </summary>
        private void ChangeAlarmState(AlarmCondition condition, TagBindingViewModel source, bool hiEnabled, bool loEnabled)
        {
            // A return to normal deactivates this item's Critical and High messages for the given
            // source and creates no new message.
            if (condition == AlarmCondition.NORMAL)
            {
                AlarmStorageContext.Storage.Inactive(ItemFullName, source.Source, AlarmPriority.Critical);
                AlarmStorageContext.Storage.Inactive(ItemFullName, source.Source, AlarmPriority.High);
                return;
            }

            // Otherwise a blank active message, built with the current tick count, is handed to
            // storage. It carries the target condition, the limit flags, the PV value at trip
            // (null if PV is unbound) and LimitsMessages.MessageConfigure to fill in its text.
            var alarm = CreateBlankMessage(DateTime.Now.Ticks, source);
            alarm.Status = AlarmStatus.Active;
            AlarmStorageContext.Storage.AddChangeStateTo(condition, new BlankAlarmItem(alarm)
            {
                HiEnabled = hiEnabled,
                LoEnabled = loEnabled,
                Name = Name,
                Description = Description,
                TripValue = PVBinding.IsSet ? (object)PVBinding.ToDouble() : null,
                Binding = PVBinding.CurrentBinding,
                MessageConfigure = LimitsMessages.MessageConfigure
            });
        }

        private void PVReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Skipped while self alarms are disabled or PV has no limits; the stored condition
            // then stays as it was.
            var limits = PVBinding.CurrentBinding.Limits;
            if (!IsEnabledSelfAlarms || limits == null)
            {
                return;
            }

            var condition = GetSelfCondition(args.ToDouble(), limits);
            // Only transitions change alarms; repeated reads in the same condition do nothing.
            if (condition != _selfCondition)
            {
                _selfCondition = condition;
                ChangeAlarmState(condition, PVBinding, limits.HiEnabled, limits.LoEnabled);
                if (IsEnabledExportSelfAlarms)
                {
                    // The new condition is exported as its configured code, and NORMAL writes
                    // NROuter. For example, with HiOuter set to 2, entering HI writes 2 to ALM.
                    WriteValue(AlmBinding, condition switch
                    {
                        AlarmCondition.HH => HiHiOuter,
                        AlarmCondition.HI => HiOuter,
                        AlarmCondition.LO => LoOuter,
                        AlarmCondition.LL => LoLoOuter,
                        _ => NROuter
                    });
                }
            }
        }

        private void AlmReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // The raw ALM value is decoded, and, as with PV, only a change of condition reaches
            // alarm storage.
            var condition = GetOuterCondition(args.ToInt());
            if (condition != _outerCondition)
            {
                _outerCondition = condition;
                ChangeAlarmState(condition, AlmBinding, HiOuterEnabled, LoOuterEnabled);
            }
        }

        private void ImitationReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Any value other than 1 switches outer imitation off locally; no tag is written here.
            SetOuterImitationMode(args.ToInt() == ImitationEnabledCode);
        }

        public override string ToString() => MonAnSControl.DESCRIPTION;
    }
}
