/*
 * XML-serializable model for the arrow shape, a discrete-state item with five preset colours. Its
 * view model is created lazily on first access and is excluded from serialization. Save writes the
 * item to FileName through the shared XML helper, and Copy builds a new arrow and fills it through
 * the inherited CopyTo.
 */
using System;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.Helpers;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Arrow.ViewModel;

namespace Trainer.Model.Item.Library.Arrow
{
    [Serializable]
    public sealed class ArrowItem : ModelFormDiscreteStateItem
    {
        #region Fields

        [XmlIgnore]
        private IFormItemViewModel _viewModel;
        #endregion

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Lazily creates the view model on first read and caches it; a value assigned through
            // the setter replaces the cached one.
            get => _viewModel ?? (_viewModel = new ArrowViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "Arrow";

        #region Constructor

        public ArrowItem()
        {
            Color1 = System.Windows.Media.Colors.Green; 
            Color2 = System.Windows.Media.Colors.Yellow; 
            Color3 = System.Windows.Media.Colors.White; 
            Color4 = System.Windows.Media.Colors.BlueViolet; 
            Color5 = System.Windows.Media.Colors.Transparent;
            // Name starts equal to the fixed ItemName, "Arrow".
            Name = ItemName;
        }

        #endregion

        public override void Save()
        {
            // With no file name set, the save is skipped silently.
            if (string.IsNullOrEmpty(FileName))
                return;
            // Serializes against the ModelFormItem base type, not ArrowItem.
            SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // The new instance starts with the constructor defaults, and CopyTo then applies this
            // item's values to it.
            ArrowItem copyModelArrowItem = new ArrowItem();
            CopyTo(copyModelArrowItem);
            return copyModelArrowItem;
        }
    }
}
