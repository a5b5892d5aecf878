/*
 * Extends the base process faceplate for a PID controller with MVCAS and CV tag bindings and
 * mode-change messages. Both bindings write changes back to the model and are registered with the
 * base. Mode-change commands go to ModeMessages, which builds the message text and operator action
 * from this view model; every other command takes the base path. InitActions records the
 * start-of-task operator action from the same message set.
 */
using System;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Faceplates.MessageInfo.ViewModel;
using Trainer.Helpers;
using Trainer.Model.Valves;
using Trainer.UserTasksEngine.AmbientContext;

namespace Trainer.Faceplates.SPID.ViewModel
{
    /// <summary>
    /// Фейсплейт ПИД-регулятора SPID: параметр PV, задание SP, положение MV, команда CV и MVCAS,
    /// режимы РУЧН./АВТО/КАС., изменение задания и положения.
    /// </summary>
    public sealed class SPIDControlViewModel : BaseControlProcessViewModel
    {
        private readonly Base.SPID _model;

        public SPIDControlViewModel(Base.SPID model, WeakEventsBus eventsBus) : base(model, eventsBus)
        {
            _model = model;
            MVCASBinding = new TagBindingViewModel(model.MVCASSource).Subscribe(source => model.MVCASSource = source);
            CVBinding = new TagBindingViewModel(model.CVSource).Subscribe(source => model.CVSource = source);
            ModeMessages = new ModeMessagesViewModel(model.ModeMessages);
            // Both bindings are registered with a false flag and no read handler, so this class
            // reacts to no reads from them.
            RegisterBinding(MVCASBinding, false, null);
            RegisterBinding(CVBinding, false, null);
        }

        public TagBindingViewModel MVCASBinding { get; }
        public TagBindingViewModel CVBinding { get; }
        public ModeMessagesViewModel ModeMessages { get; }

        public string PVText => _model.PVText;
        public string SPText => _model.SPText;
        public string MVText => _model.MVText;
        public string CVText => _model.CVText;

        public override bool IsSPID => true;

        protected override void AddMessage(ControlCommandTypes controlCommandType, IComparable value, long tripTicks, TagBindingViewModel binding)
        {
            if (controlCommandType == ControlCommandTypes.ModeChange)
            {
                // This view model is passed as the state that selects the message, both for
                // configuring the text and for the operator action, so both reflect its state at
                // the moment of the change.
                AddConfiguredMessage(tripTicks, binding, message => ModeMessages.MessageConfigure(message, this), ModeMessages.GetUserAction(this));
            }
            else
            {
                base.AddMessage(controlCommandType, value, tripTicks, binding);
            }
        }

        public override void InitActions()
        {
            // Registers the start-of-task action under ItemFullName. GetInitUserAction may return
            // null when no message matches, and that null is passed on unchanged.
            TasksContext.Instance.AddUserAction(ItemFullName, ModeMessages.GetInitUserAction(this));
        }

        /// <summary>
        /// Uses the model's own ToString rather than a fixed DESCRIPTION constant.
        /// </summary>
        public override string ToString() => _model.ToString();
    }
}
