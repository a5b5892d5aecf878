/*
 * Supplies a group indicator view model with fixed values and no item behind it: an alarm binding,
 * an indicator, and five outer levels with their enabled flags.
 */
using DataAccess.CommonBinding.ViewModel.Design;

using Trainer.GroupIndicator.ViewModels.Design;

namespace Trainer.Model.Item.Library.GroupIndicator.ViewModel.Design
{
    public sealed class GroupIndicatorItemViewModelDesign : Trainer.Model.Item.ViewModel.BaseFormItemViewModel
    {
        public TagBindingViewModelDesign AlmBinding { get; set; }
        public GroupIndicatorViewModelDesign Indicator { get; set; }
        public int NROuter { get; set; }
        public int HiHiOuter { get; set; }
        public int HiOuter { get; set; }
        public int LoOuter { get; set; }
        public int LoLoOuter { get; set; }
        public bool HiHiOuterEnabled { get; set; }
        public bool HiOuterEnabled { get; set; }
        public bool LoOuterEnabled { get; set; }
        public bool LoLoOuterEnabled { get; set; }

        public GroupIndicatorItemViewModelDesign()
        {
            // The size of 120 by 24 matches the default ItemSize of GroupIndicatorItem.
            ItemWidth = 120;
            ItemHeight = 24;
            AlmBinding = new TagBindingViewModelDesign(string.Empty);
            Indicator = new GroupIndicatorViewModelDesign();
            NROuter = 0;
            // The four limit levels count down from 4 for HiHi to 1 for LoLo, with NROuter at 0,
            // and every limit is enabled.
            HiHiOuter = 4;
            HiOuter = 3;
            LoOuter = 2;
            LoLoOuter = 1;
            HiHiOuterEnabled = true;
            HiOuterEnabled = true;
            LoOuterEnabled = true;
            LoLoOuterEnabled = true;
        }

        public override string ToString()
        {
            return "Group Indicator";
        }
    }
}
