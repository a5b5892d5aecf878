/*
 * Serializable form item that carries a group indicator model and starts at 120 by 24. It builds
 * its view model lazily and saves itself as XML when a file name is set.
 */
using System.Windows;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.GroupIndicator;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.GroupIndicator.ViewModel;

namespace Trainer.Model.Item.Library.GroupIndicator
{
    [System.Serializable]
    public sealed class GroupIndicatorItem : ModelFormItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The view model is cached after the first read. Creating it reads Indicator, so it is
            // built from whatever Indicator holds at that moment.
            get => _viewModel ?? (_viewModel = new GroupIndicatorItemViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "Group Indicator";

        public GroupIndicatorModel Indicator { get; set; }

        public GroupIndicatorItem()
        {
            Name = ItemName;
            ItemSize = new Size(120, 24);
            Indicator = new GroupIndicatorModel();
        }

        public override void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // Indicator is set from Indicator.Copy() rather than to the same reference.
            GroupIndicatorItem copy = new GroupIndicatorItem
            {
                Indicator = Indicator.Copy()
            };
            CopyTo(copy);
            return copy;
        }
    }
}
