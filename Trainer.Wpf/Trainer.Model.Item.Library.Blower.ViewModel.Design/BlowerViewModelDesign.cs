/*
 * Supplies fixed sample values so the XAML designer can draw the blower element without a model
 * item. The 134 by 32 size and the White fill with Gray border match the default branch of
 * BlowerViewModel.ItemSwitchState.
 */
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Blower.ViewModel.Design
{
   public sealed class BlowerViewModelDesign : BaseFormSwitchItemViewModel
   {
      public Color OnBorderColor { get; set; }
      public Color OffBorderColor { get; set; }

      public override bool CommandSettingsAvailable         => false;
      public override bool BorderAttentionPropertyAvailable => true;
      public BlowerViewModelDesign()
      {
         CustomCommandType = CustomCommand.ShowControlWindow;

         ItemWidth   = 134;
         ItemHeight  = 32;

         ItemColor   = Colors.White;
         ItemColor1  = Colors.Gray;
      }
      public override string ToString() => "AVO";
   }
}
