/*
 * Serializable model for the Compressor002 element: a discrete-state form item sized 50 by 50,
 * with five default colors and a Compressor002ViewModel built on demand. Save writes the item to
 * XML typed as ModelFormItem only when FileName is set. Copy makes a new instance and relies on
 * the base CopyTo for every value.
 */
using Shared.Other;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Compressor002.ViewModel;

namespace Trainer.Model.Item.Library.Compressor002
{
    [System.Serializable]
    public sealed class Compressor002Item : ModelFormDiscreteStateItem
    {
        [XmlIgnore] private IFormItemViewModel _viewModel = null;

        /// <summary>
        /// Built on the first read and then kept; XmlIgnore excludes it from serialization.
        /// </summary>
        [XmlIgnore]
        public override IFormItemViewModel ViewModel { get => _viewModel ??= new Compressor002ViewModel(this); set => _viewModel = value; }

        [XmlIgnore]
        public override string ItemName { get; } = "Compressor 002";

        public Compressor002Item()
        {
            ItemSize = new Size(50, 50);
            Color1 = Colors.Green;
            Color2 = Colors.White;
            Color3 = Colors.BlueViolet;
            Color4 = Colors.Transparent;
            Color5 = Colors.Transparent;

            Name = ItemName;
        }

        public override void Save()
        {
            // A null or empty FileName skips saving entirely.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            Compressor002Item itemCopy = new Compressor002Item();

            this.CopyTo(itemCopy);

            return itemCopy;
        }
    }
}
