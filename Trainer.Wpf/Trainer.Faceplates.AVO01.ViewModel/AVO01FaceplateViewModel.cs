/*
 * Wraps an AVO01Faceplate model for the pump-style faceplate. The constructor creates the STT,
 * CmdSet and Alarm tag bindings, and each binding writes a rebound source back into the model. It
 * then hands them to the base class through InitPump. The working and stopped colours are read
 * from the model.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;

namespace Trainer.Faceplates.AVO01.ViewModel
{
    /// <summary>
    /// Фейсплейт AVO01Faceplate: состояние работает/остановлен, команды управление/отключить, задание MV, режимы.
    /// </summary>
    public sealed class AVO01FaceplateViewModel : PumpControlViewModel
    {
        private readonly AVO01Faceplate _model;

        public AVO01FaceplateViewModel(AVO01Faceplate model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.PumpCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdSetBinding = new TagBindingViewModel(model.CmdSetSource).Subscribe(source => model.CmdSetSource = source);
            AlarmBinding = new TagBindingViewModel(model.AlarmSource).Subscribe(source => model.AlarmSource = source);
            // InitPump must run after the three bindings and _model are assigned, because it
            // registers the bindings and computes the first state colour through GetStateColor.
            InitPump();
        }

        public override bool IsAVO01 => true;

        protected override Color GetStateColor(bool isWorking) => isWorking ? _model.WorkingColor : _model.StoppedColor;

        public override string ToString() => AVO01Faceplate.DESCRIPTION;
    }
}
