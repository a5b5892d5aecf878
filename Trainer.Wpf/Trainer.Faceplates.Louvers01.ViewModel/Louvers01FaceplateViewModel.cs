/*
 * Adapts a Louvers01Faceplate model to the shared pump faceplate logic in PumpControlViewModel.
 * The model's mode and command message sets go to the base, and three tag bindings are wired so
 * that any change is written back to the model. InitPump is called only after all three bindings
 * are assigned.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;

namespace Trainer.Faceplates.Louvers01.ViewModel
{
    /// <summary>
    /// Фейсплейт Louvers01Faceplate: состояние открыто/закрыто, команды открыть/закрыть, режимы.
    /// </summary>
    public sealed class Louvers01FaceplateViewModel : PumpControlViewModel
    {
        private readonly Louvers01Faceplate _model;

        public Louvers01FaceplateViewModel(Louvers01Faceplate model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.PumpCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdSetBinding = new TagBindingViewModel(model.CmdSetSource).Subscribe(source => model.CmdSetSource = source);
            AlarmBinding = new TagBindingViewModel(model.AlarmSource).Subscribe(source => model.AlarmSource = source);
            InitPump();
        }

        public override bool IsLouvers01 => true;

        /// <summary>
        /// Maps the base's working flag onto the model's colours, so a working (open) louver shows
        /// OpenedColor and any other state shows ClosedColor.
        /// </summary>
        protected override Color GetStateColor(bool isWorking) => isWorking ? _model.OpenedColor : _model.ClosedColor;

        public override string ToString() => Louvers01Faceplate.DESCRIPTION;
    }
}
