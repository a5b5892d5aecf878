/*
 * Maps each faceplate model to its matching view model with a type-pattern switch and passes the
 * shared events bus along. A model of any other type gets a plain BaseControlProcessViewModel.
 */
using Trainer.Faceplates.AVO01.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Faceplates.CustomValve01.ViewModel;
using Trainer.Faceplates.ElectroValve01.ViewModel;
using Trainer.Faceplates.ElectroValve02.ViewModel;
using Trainer.Faceplates.Louvers01.ViewModel;
using Trainer.Faceplates.MonAnS.ViewModel;
using Trainer.Faceplates.Pump01.ViewModel;
using Trainer.Faceplates.Pump02.ViewModel;
using Trainer.Faceplates.RegValve01.ViewModel;
using Trainer.Faceplates.RegValve02.ViewModel;
using Trainer.Faceplates.SPID.ViewModel;
using Trainer.Helpers;

namespace Trainer.Faceplates.Integrate.Data
{
    /// <summary>
    /// Создание модели представления фейсплейта по его модели.
    /// </summary>
    public static class FaceplatesViewModelManager
    {
        /// <summary>
        /// The concrete type returned here decides which view GeneralDialogView.CreateView builds,
        /// so a new faceplate type needs a case here and one there.
        /// </summary>
        public static BaseControlProcessViewModel GetViewModel(BaseControlProcess model, WeakEventsBus eventsBus)
        {
            // Cases are tested in order and the first matching type wins, so a model type derived
            // from another listed type must come before it. A null model matches no type pattern
            // and reaches the default case.
            return model switch
            {
                MonAnSControl monAnS => new MonAnSControlViewModel(monAnS, eventsBus),
                ElectroValve01Control electroValve01 => new ElectroValve01ControlViewModel(electroValve01, eventsBus),
                ElectroValve02Control electroValve02 => new ElectroValve02ControlViewModel(electroValve02, eventsBus),
                RegValve01Control regValve01 => new RegValve01ControlViewModel(regValve01, eventsBus),
                RegValve02Control regValve02 => new RegValve02ControlViewModel(regValve02, eventsBus),
                Base.SPID spid => new SPIDControlViewModel(spid, eventsBus),
                Pump01Faceplate pump01 => new Pump01FaceplateViewModel(pump01, eventsBus),
                Pump02Faceplate pump02 => new Pump02FaceplateViewModel(pump02, eventsBus),
                AVO01Faceplate avo01 => new AVO01FaceplateViewModel(avo01, eventsBus),
                CustomValve01Faceplate customValve01 => new CustomValve01FaceplateViewModel(customValve01, eventsBus),
                Louvers01Faceplate louvers01 => new Louvers01FaceplateViewModel(louvers01, eventsBus),
                _ => new BaseControlProcessViewModel(model, eventsBus)
            };
        }
    }
}
