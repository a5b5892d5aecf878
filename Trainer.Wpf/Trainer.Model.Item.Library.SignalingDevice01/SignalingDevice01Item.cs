/*
 * Defines a discrete-state form item that adds a stroke thickness, builds its view model lazily,
 * writes itself to XML and clones itself.
 */
using System.Xml.Serialization;
using Shared.Other;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.SignalingDevice01.ViewModel;

namespace Trainer.Model.Item.Library.SignalingDevice01
{
    [System.Serializable]
    public sealed class SignalingDevice01Item : ModelFormDiscreteStateItem
    {
        #region Fields

        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        #endregion

        #region Properties

        public double StrokeThickness { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The first read creates a view model bound to this item and caches it; later reads
            // return the same instance until the setter replaces it.
            get => _viewModel ?? (_viewModel = new SignalingDevice01ViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore] 
        public override string ItemName { get; } = "Signaling Device 01";

        #endregion

        public SignalingDevice01Item()
        {
            Name = ItemName;
            StrokeThickness = 1;
        }

        #region Methods
        public override void Save()
        {
            // With no file name nothing is written; the item is serialized under the base
            // ModelFormItem type.
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
            }
        }
        public override ModelFormItem Copy()
        {
            SignalingDevice01Item newItem = new SignalingDevice01Item()
            {
                StrokeThickness = StrokeThickness
            };
            // StrokeThickness is set in the initializer above; the rest is left to CopyTo.
            CopyTo(newItem);
            return newItem;
        }
        #endregion
    }
}
