/*
 * Serializable BlockS switch item with no state of its own beyond the base. It sets its on and off
 * colors, creates its view model lazily and writes itself as XML when a file name is set.
 */
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.FormSwitchItems.BlockS.ViewModel;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockS
{
    [System.Serializable]
    public sealed class BlockSItem : ModelFormSwitchItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            get => _viewModel ?? (_viewModel = new BlockSViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "BlockS";

        public BlockSItem()
        {
            // Name takes the already-initialized ItemName, BlockS. On is yellow and off is light
            // gray.
            Name = ItemName;
            OnColor = Colors.Yellow;
            OffColor = Colors.LightGray;
        }

        public override void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // There are no type-specific properties, so the copy is filled only through CopyTo.
            BlockSItem copy = new BlockSItem();
            CopyTo(copy);
            return copy;
        }
    }
}
