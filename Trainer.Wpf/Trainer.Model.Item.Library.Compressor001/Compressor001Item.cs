/*
 * Serializable model for the Compressor001 element: a discrete-state form item with a 54 by 46
 * size, five default colors and a Compressor001ViewModel created on demand. Save writes the item
 * to XML typed as ModelFormItem when a file name is set. Copy builds a fresh instance and lets the
 * base CopyTo fill it.
 */
using Shared.Other;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Compressor001.ViewModel;

namespace Trainer.Model.Item.Library.Compressor001
{
    [System.Serializable]
    public sealed class Compressor001Item : ModelFormDiscreteStateItem
    {
        [XmlIgnore] private IFormItemViewModel _viewModel = null;

        /// <summary>
        /// Created on the first read and cached afterwards, with this item passed in; XmlIgnore
        /// keeps it out of the saved XML.
        /// </summary>
        [XmlIgnore]
        public override IFormItemViewModel ViewModel { get => _viewModel ??= new Compressor001ViewModel(this); set => _viewModel = value; }

        [XmlIgnore]
        public override string ItemName { get; } = "Compressor 001";

        public Compressor001Item()
        {
            ItemSize = new Size(54, 46);
            Color1 = Colors.Green;
            Color2 = Colors.White;
            Color3 = Colors.BlueViolet;
            Color4 = Colors.Transparent;
            Color5 = Colors.Transparent;

            Name = ItemName;
        }

        public override void Save()
        {
            // With a null or empty FileName nothing is written.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            Compressor001Item itemCopy = new Compressor001Item();

            this.CopyTo(itemCopy);

            return itemCopy;
        }
    }
}
