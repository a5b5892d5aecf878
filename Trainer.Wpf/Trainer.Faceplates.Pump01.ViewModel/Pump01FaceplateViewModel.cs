/*
 * Adapts a Pump01Faceplate model to the shared pump faceplate logic in PumpControlViewModel. The
 * model's mode and command message sets go to the base, and the status, command and alarm tag
 * bindings are wired so that each change is written back to the model. InitPump is called only
 * after all three bindings are assigned.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;

namespace Trainer.Faceplates.Pump01.ViewModel
{
    /// <summary>
    /// Фейсплейт Pump01Faceplate: состояние работает/остановлен, команды пуск/стоп, режимы.
    /// </summary>
    public sealed class Pump01FaceplateViewModel : PumpControlViewModel
    {
        private readonly Pump01Faceplate _model;

        public Pump01FaceplateViewModel(Pump01Faceplate model, WeakEventsBus eventsBus)
            : base(model, eventsBus, model.ModeMessages, model.PumpCommandMessages)
        {
            _model = model;
            STTBinding = new TagBindingViewModel(model.STTSource).Subscribe(source => model.STTSource = source);
            CmdSetBinding = new TagBindingViewModel(model.CmdSetSource).Subscribe(source => model.CmdSetSource = source);
            AlarmBinding = new TagBindingViewModel(model.AlarmSource).Subscribe(source => model.AlarmSource = source);
            InitPump();
        }

        public override bool IsPump01 => true;

        /// <summary>
        /// Maps the base's working flag onto the model's colours: a running pump shows WorkingColor
        /// and any other state shows StoppedColor.
        /// </summary>
        protected override Color GetStateColor(bool isWorking) => isWorking ? _model.WorkingColor : _model.StoppedColor;

        public override string ToString() => Pump01Faceplate.DESCRIPTION;
    }
}
