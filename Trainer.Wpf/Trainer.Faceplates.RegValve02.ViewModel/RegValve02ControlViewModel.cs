/*
 * Adapts a RegValve02Control model to ValveControlViewModel. The base receives the model's mode
 * and valve command message sets. The status tag and separate open, close and stop command tags
 * are wired so that each change is written back to the model. InitValve is called only after all
 * four bindings are assigned. Colours and open/close limits read and write the model directly.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;

namespace Trainer.Faceplates.RegValve02.ViewModel
{
    /// <summary>
    /// Фейсплейт регулирующего клапана RegValve02: положение MV в %, команды открыть/закрыть/стоп битами, режимы.
    /// </summary>
    public sealed class RegValve02ControlViewModel : ValveControlViewModel
    {
        private readonly RegValve02Control _model;

        public RegValve02ControlViewModel(RegValve02Control model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.ValveCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdOnBinding = new TagBindingViewModel(model.CmdOnSource).Subscribe(source => model.CmdOnSource = source);
            CmdOffBinding = new TagBindingViewModel(model.CmdOffSource).Subscribe(source => model.CmdOffSource = source);
            CmdStopBinding = new TagBindingViewModel(model.CmdStopSource).Subscribe(source => model.CmdStopSource = source);
            InitValve();
        }

        public Color ClosedColor { get => _model.ClosedColor; set { _model.ClosedColor = value; OnPropertyChanged(); } }
        public Color IntermediateColor { get => _model.IntermediateColor; set { _model.IntermediateColor = value; OnPropertyChanged(); } }
        public Color OpenedColor { get => _model.OpenedColor; set { _model.OpenedColor = value; OnPropertyChanged(); } }
        /// <summary>
        /// Limit overrides are stored straight on the model and raise change notification, so the
        /// base always works with the model's values.
        /// </summary>
        public override double CloseLimit { get => _model.CloseLimit; set { _model.CloseLimit = value; OnPropertyChanged(); } }
        public override double OpenLimit { get => _model.OpenLimit; set { _model.OpenLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledCloseLimit { get => _model.IsEnabledCloseLimit; set { _model.IsEnabledCloseLimit = value; OnPropertyChanged(); } }
        public override bool IsEnabledOpenLimit { get => _model.IsEnabledOpenLimit; set { _model.IsEnabledOpenLimit = value; OnPropertyChanged(); } }

        public override bool IsRegValve02 => true;

        /// <summary>
        /// Returns false for the base's command-by-MV check; commands for this valve have their own
        /// CmdOn, CmdOff and CmdStop bindings.
        /// </summary>
        protected override bool IsCommandByMV => false;

        /// <summary>
        /// Only the exact Closed and Opened states get their own colours; every other state shows
        /// IntermediateColor.
        /// </summary>
        protected override Color GetStateColor(ValveStates state) =>
            state == ValveStates.Closed ? ClosedColor : state == ValveStates.Opened ? OpenedColor : IntermediateColor;

        public override string ToString() => RegValve02Control.DESCRIPTION;
    }
}
