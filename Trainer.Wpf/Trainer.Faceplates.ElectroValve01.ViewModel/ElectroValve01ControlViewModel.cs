/*
 * Adapts an ElectroValve01Control model to the shared valve view model. The constructor creates
 * the STT, command, Set and error tag bindings, each writing a changed source back into the model.
 * It registers the two error bindings itself and then calls InitValve. The error flags follow
 * their tags and are cleared by ResetState. Colours and limits are pass-through properties stored
 * in the model, and GetStateColor picks among them by valve state.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;

namespace Trainer.Faceplates.ElectroValve01.ViewModel
{
    /// <summary>
    /// Фейсплейт электроприводного клапана ElectroValve01: состояние по положению, команды открыть/закрыть/стоп
    /// (MV или биты), заданное состояние Set, ошибки открытия/закрытия, режимы.
    /// </summary>
    public sealed class ElectroValve01ControlViewModel : ValveControlViewModel
    {
        /// <summary>
        /// Assigned first, so the pass-through properties and GetStateColor always have a model to
        /// read.
        /// </summary>
        private readonly ElectroValve01Control _model;
        private bool _hasErrorClose;
        private bool _hasErrorOpen;

        public ElectroValve01ControlViewModel(ElectroValve01Control model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.ValveCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdOnBinding = new TagBindingViewModel(model.CmdOnSource).Subscribe(source => model.CmdOnSource = source);
            CmdOffBinding = new TagBindingViewModel(model.CmdOffSource).Subscribe(source => model.CmdOffSource = source);
            CmdStopBinding = new TagBindingViewModel(model.CmdStopSource).Subscribe(source => model.CmdStopSource = source);
            SetBinding = new TagBindingViewModel(model.SetSource).Subscribe(source => model.SetSource = source);
            ErrorCloseBinding = new TagBindingViewModel(model.ErrorCloseSource).Subscribe(source => model.ErrorCloseSource = source);
            ErrorOpenBinding = new TagBindingViewModel(model.ErrorOpenSource).Subscribe(source => model.ErrorOpenSource = source);
            // Only a value of exactly 1 counts as an error, so 0, 2 or -1 all leave the flag
            // false. This is stricter than the non-zero test used for alarm signals.
            RegisterBinding(ErrorCloseBinding, false, (sender, args) => HasErrorClose = args.ToInt() == 1);
            RegisterBinding(ErrorOpenBinding, false, (sender, args) => HasErrorOpen = args.ToInt() == 1);
            // Called after every binding exists and _model is set.
            InitValve();
        }

        /// <summary>
        /// Get-only, assigned once in the constructor before registration.
        /// </summary>
        public TagBindingViewModel ErrorCloseBinding { get; }
        public TagBindingViewModel ErrorOpenBinding { get; }

        public bool HasErrorClose
        {
            get => _hasErrorClose;
            private set => SetValue(ref _hasErrorClose, value);
        }

        public bool HasErrorOpen
        {
            get => _hasErrorOpen;
            private set => SetValue(ref _hasErrorOpen, value);
        }

        /// <summary>
        /// Setters write to the model and then raise change notification. There is no local copy.
        /// </summary>
        public Color ClosedColor { get => _model.ClosedColor; set { _model.ClosedColor = value; OnPropertyChanged(); } }
        public Color IntermediateColor { get => _model.IntermediateColor; set { _model.IntermediateColor = value; OnPropertyChanged(); } }
        public Color OpenedColor { get => _model.OpenedColor; set { _model.OpenedColor = value; OnPropertyChanged(); } }
        public override double CloseLimit { get => _model.CloseLimit; set { _model.CloseLimit = value; OnPropertyChanged(); } }
        public override double OpenLimit { get => _model.OpenLimit; set { _model.OpenLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledCloseLimit { get => _model.IsEnabledCloseLimit; set { _model.IsEnabledCloseLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledOpenLimit { get => _model.IsEnabledOpenLimit; set { _model.IsEnabledOpenLimit = value; OnPropertyChanged(); } }

        public override bool IsElectroValve01 => true;

        /// <summary>
        /// Closed and Opened get their own colours. Any other state falls through to
        /// IntermediateColor.
        /// </summary>
        protected override Color GetStateColor(ValveStates state) =>
            state == ValveStates.Closed ? ClosedColor : state == ValveStates.Opened ? OpenedColor : IntermediateColor;

        public override void ResetState()
        {
            // The base reset runs first, then both error flags owned here are cleared.
            base.ResetState();
            HasErrorClose = false;
            HasErrorOpen = false;
        }

        public override string ToString() => ElectroValve01Control.DESCRIPTION;
    }
}
