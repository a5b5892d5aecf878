/*
 * Gives the designer a switch button sample: it reuses the classic button design data, fixes the
 * command to a binary switch, hides command settings and leaves its binding empty.
 */
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ClassicButton.ViewModel.Design;
using DataAccess.CommonBinding.ViewModel;

namespace Trainer.Model.Item.Library.SwitchButton.ViewModel.Design
{
    public sealed class SwitchButtonViewModelDesign : ClassicButtonViewModelDesign
    {
        public TagBindingViewModel SwitchButtonBinding { get; set; }

        public override bool CommandSettingsAvailable => false;

        public SwitchButtonViewModelDesign()
        {
            CustomCommandType = CustomCommand.BinarySwitch;
            Text = "SwitchButton";
            SwitchButtonBinding = TagBindingViewModel.Empty;
        }

        public override string ToString() => "SwitchButton";
    }
}
