/*
 * Serializable BlockI switch item with no state of its own beyond the base. It sets its on and off
 * colors, creates its view model lazily and writes itself as XML when a file name is set.
 */
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.FormSwitchItems.BlockI.ViewModel;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockI
{
    [System.Serializable]
    public sealed class BlockIItem : ModelFormSwitchItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            get => _viewModel ?? (_viewModel = new BlockIViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "BlockI";

        public BlockIItem()
        {
            // Name takes the already-initialized ItemName, BlockI. On is yellow and off is light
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
            BlockIItem copy = new BlockIItem();
            CopyTo(copy);
            return copy;
        }
    }
}
