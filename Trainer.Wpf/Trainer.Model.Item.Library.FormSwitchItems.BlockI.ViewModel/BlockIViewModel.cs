/*
 * Wraps a BlockI switch item, offers two commands for it and sets its start state from the viewer
 * and editor flags. Copy and NewItem create new BlockI items.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockI.ViewModel
{
    public sealed class BlockIViewModel : FormSwitchItemViewModel
    {
        private readonly BlockIItem _blockIItem;

        /// <summary>
        /// Each read builds a new collection, so changes a caller makes to a returned collection
        /// are not kept.
        /// </summary>
        public override ObservableCollection<CustomCommand> AvailableCommands => new ObservableCollection<CustomCommand>
        {
            CustomCommand.TransitionToForm,
            CustomCommand.ShowControlWindow
        };

        public BlockIViewModel(BlockIItem blockIItem) : base(blockIItem)
        {
            _blockIItem = blockIItem ?? throw new ArgumentNullException($"BlockIViewModel argument blockIItem is null.");

            if (BaseViewModel.UsedInViewer)
                Init();
            // This flag is checked after the viewer flag, not instead of it, so both branches can
            // run.
            if (BaseViewModel.UsedInEditor)
                ItemSwitchState = SwitchState.On;
        }

        public override BaseFormItemViewModel Copy()
        {
            return new BlockIViewModel(_blockIItem.Copy() as BlockIItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            return ModelFormItem.New<BlockIItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _blockIItem.ItemName;
        }
    }
}
