/*
 * Sets ChangeValue to the origin editor, so the base model reports IsChangeValueState as true.
 */
namespace Trainer.Faceplates.Base.ViewModel.Design;

public sealed class OriginChangeValueBaseControlProcessViewModelDesign : BaseControlProcessViewModelDesign
{
   public OriginChangeValueBaseControlProcessViewModelDesign()
   {
      ChangeValue = new OriginChangeValueViewModelDesign();
   }
}
