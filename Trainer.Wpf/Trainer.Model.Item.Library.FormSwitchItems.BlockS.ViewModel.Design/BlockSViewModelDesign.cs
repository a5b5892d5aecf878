/*
 * Fills a switch view model with fixed values, light gray and 150 by 150, with no item behind it,
 * and names itself BlockS.
 */
using Trainer.Model.Item.ViewModel;
using Trainer.Settings;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockS.ViewModel.Design
{
    public sealed class BlockSViewModelDesign : BaseFormSwitchItemViewModel
    {
        public BlockSViewModelDesign()
        {
            ItemColor = System.Windows.Media.Colors.LightGray;
            ItemWidth = 150;
            ItemHeight = 150;
        }

        public override string ToString()
        {
            return @"BlockS";
        }
    }
}
