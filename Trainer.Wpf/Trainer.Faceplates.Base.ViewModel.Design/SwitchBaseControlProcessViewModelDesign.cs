/*
 * Fills Switch with a new switch model, so the base model's IsSwitchState reports true.
 */
namespace Trainer.Faceplates.Base.ViewModel.Design;

public sealed class SwitchBaseControlProcessViewModelDesign : BaseControlProcessViewModelDesign
{
   public SwitchBaseControlProcessViewModelDesign()
   {
      Switch = new SwitchViewModelDesign();
   }
}
