/*
 * Wraps a BlockS switch item, offers two commands for it and sets its start state from the viewer
 * and editor flags. Copy and NewItem create new BlockS items.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockS.ViewModel
{
    public sealed class BlockSViewModel : FormSwitchItemViewModel
    {
        private readonly BlockSItem _blockSItem;

        /// <summary>
        /// Each read builds a new collection, so changes a caller makes to a returned collection
        /// are not kept.
        /// </summary>
        public override ObservableCollection<CustomCommand> AvailableCommands => new ObservableCollection<CustomCommand>
        {
            CustomCommand.TransitionToForm,
            CustomCommand.ShowControlWindow
        };

        public BlockSViewModel(BlockSItem blockSItem) : base(blockSItem)
        {
            _blockSItem = blockSItem ?? throw new ArgumentNullException($"BlockSViewModel argument blockSItem is null.");

            if (BaseViewModel.UsedInViewer)
                Init();
            // This flag is checked after the viewer flag, not instead of it, so both branches can
            // run.
            if (BaseViewModel.UsedInEditor)
                ItemSwitchState = SwitchState.On;
        }

        public override BaseFormItemViewModel Copy()
        {
            return new BlockSViewModel(_blockSItem.Copy() as BlockSItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            return ModelFormItem.New<BlockSItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _blockSItem.ItemName;
        }
    }
}
