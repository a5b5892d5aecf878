/*
 * Design-time sample values for the Switch PID item: a 50 by 50 size, the default color, four
 * values 0, 90, 180 and 270, and item values with only the first at 1. Command settings are hidden
 * and the command shows a control window.
 */
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SwitchPID.ViewModel.Design
{
    public sealed class SwitchPIDViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        public override bool CommandSettingsAvailable => false;
        public override bool BorderAttentionPropertyAvailable => true;

        public SwitchPIDViewModelDesign()
        {
            CustomCommandType = CustomCommand.ShowControlWindow;

            Value1 = 0;
            Value2 = 90;
            Value3 = 180;
            Value4 = 270;

            ItemWidth = 50;
            ItemHeight = 50;
            ItemColor = DefaultColors.DefaultColor;

            ItemValue1 = 1;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        public override string ToString() => "Switch PID";
    }
}
