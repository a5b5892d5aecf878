/*
 * Fills a switch view model with fixed values, light gray and 150 by 150, with no item behind it,
 * and names itself BlockI.
 */
using Trainer.Model.Item.ViewModel;
using Trainer.Settings;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockI.ViewModel.Design
{
    public sealed class BlockIViewModelDesign : BaseFormSwitchItemViewModel
    {
        public BlockIViewModelDesign()
        {
            ItemColor = System.Windows.Media.Colors.LightGray;
            ItemWidth = 150;
            ItemHeight = 150;
        }

        public override string ToString()
        {
            return @"BlockI";
        }
    }
}
