/*
 * Adapts a CustomValve01Faceplate model to the shared valve view model. The constructor creates
 * the STT, command, Set and Alarm tag bindings, each writing a changed source back into the model.
 * It registers the alarm binding itself and then calls InitValve. Colours, texts and limits are
 * pass-through properties that read and write the model and raise change notifications, so no
 * local copy has to be kept in step. The state overrides choose among the configured closed,
 * opened and intermediate values, and the detached text and colour also come from the model.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;

namespace Trainer.Faceplates.CustomValve01.ViewModel
{
    /// <summary>
    /// Фейсплейт клапана CustomValve01: состояние с настраиваемыми цветами и надписями, команды открыть/закрыть/стоп
    /// (MV или биты), заданное состояние Set, сигнал аварии Alarm, режимы.
    /// </summary>
    public sealed class CustomValve01FaceplateViewModel : ValveControlViewModel
    {
        /// <summary>
        /// Assigned first in the constructor, since every pass-through property and state override
        /// reads it.
        /// </summary>
        private readonly CustomValve01Faceplate _model;
        private bool _hasAlarmSignal;

        public CustomValve01FaceplateViewModel(CustomValve01Faceplate model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.ValveCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdOnBinding = new TagBindingViewModel(model.CmdOnSource).Subscribe(source => model.CmdOnSource = source);
            CmdOffBinding = new TagBindingViewModel(model.CmdOffSource).Subscribe(source => model.CmdOffSource = source);
            CmdStopBinding = new TagBindingViewModel(model.CmdStopSource).Subscribe(source => model.CmdStopSource = source);
            SetBinding = new TagBindingViewModel(model.SetSource).Subscribe(source => model.SetSource = source);
            AlarmBinding = new TagBindingViewModel(model.AlarmSource).Subscribe(source => model.AlarmSource = source);
            // The alarm binding is registered here rather than in the base class. Any non-zero
            // value sets HasAlarmSignal, for example 3 as well as 1.
            RegisterBinding(AlarmBinding, false, (sender, args) => HasAlarmSignal = args.ToInt() != 0);
            // Called only after _model and every binding have been assigned.
            InitValve();
        }

        /// <summary>
        /// Get-only, so it can be set only in the constructor, before the alarm registration above.
        /// </summary>
        public TagBindingViewModel AlarmBinding { get; }

        /// <summary>
        /// Сигнал аварии (Alarm) отличен от нуля.
        /// </summary>
        public bool HasAlarmSignal
        {
            get => _hasAlarmSignal;
            private set => SetValue(ref _hasAlarmSignal, value);
        }

        /// <summary>
        /// Each setter writes to the model first and then notifies, so a binding that rereads the
        /// property gets the stored value.
        /// </summary>
        public Color ClosedColor { get => _model.ClosedColor; set { _model.ClosedColor = value; OnPropertyChanged(); } }
        public Color IntermediateColor { get => _model.IntermediateColor; set { _model.IntermediateColor = value; OnPropertyChanged(); } }
        public Color OpenedColor { get => _model.OpenedColor; set { _model.OpenedColor = value; OnPropertyChanged(); } }
        public Color ClosedTextColor { get => _model.ClosedTextColor; set { _model.ClosedTextColor = value; OnPropertyChanged(); } }
        public Color IntermediateTextColor { get => _model.IntermediateTextColor; set { _model.IntermediateTextColor = value; OnPropertyChanged(); } }
        public Color OpenedTextColor { get => _model.OpenedTextColor; set { _model.OpenedTextColor = value; OnPropertyChanged(); } }
        public Color DetachedTextColor { get => _model.DetachedTextColor; set { _model.DetachedTextColor = value; OnPropertyChanged(); } }
        public string ClosedText { get => _model.ClosedText; set { _model.ClosedText = value; OnPropertyChanged(); } }
        public string IntermediateText { get => _model.IntermediateText; set { _model.IntermediateText = value; OnPropertyChanged(); } }
        public string OpenedText { get => _model.OpenedText; set { _model.OpenedText = value; OnPropertyChanged(); } }
        public string DetachedText { get => _model.DetachedText; set { _model.DetachedText = value; OnPropertyChanged(); } }
        /// <summary>
        /// The limits override the base valve properties but are stored in the model like the
        /// colours.
        /// </summary>
        public override double CloseLimit { get => _model.CloseLimit; set { _model.CloseLimit = value; OnPropertyChanged(); } }
        public override double OpenLimit { get => _model.OpenLimit; set { _model.OpenLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledCloseLimit { get => _model.IsEnabledCloseLimit; set { _model.IsEnabledCloseLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledOpenLimit { get => _model.IsEnabledOpenLimit; set { _model.IsEnabledOpenLimit = value; OnPropertyChanged(); } }

        public override bool IsCustomValve01 => true;

        /// <summary>
        /// The detached state uses the configured DetachedText and DetachedTextColor instead of a
        /// fixed text and colour.
        /// </summary>
        protected override string DetachedStateText => DetachedText;

        protected override Color DetachedStateTextColor => DetachedTextColor;

        /// <summary>
        /// Only Closed and Opened have their own colours. Any other state falls through to the
        /// intermediate one.
        /// </summary>
        protected override Color GetStateColor(ValveStates state) =>
            state == ValveStates.Closed ? ClosedColor : state == ValveStates.Opened ? OpenedColor : IntermediateColor;

        /// <summary>
        /// Same choice as the colour: Closed and Opened have their own texts, and any other state
        /// shows IntermediateText.
        /// </summary>
        protected override string GetStateText(ValveStates state) =>
            state == ValveStates.Closed ? ClosedText : state == ValveStates.Opened ? OpenedText : IntermediateText;

        /// <summary>
        /// Text colour follows the same three-way rule.
        /// </summary>
        protected override Color GetStateTextColor(ValveStates state) =>
            state == ValveStates.Closed ? ClosedTextColor : state == ValveStates.Opened ? OpenedTextColor : IntermediateTextColor;

        public override void ResetState()
        {
            base.ResetState();
            // Only the alarm flag is owned here. It is cleared after the base reset.
            HasAlarmSignal = false;
        }

        public override string ToString() => CustomValve01Faceplate.DESCRIPTION;
    }
}
