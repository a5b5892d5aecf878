/*
 * Adds a switch tag to the classic button item, names and labels itself SwitchButton, and supplies
 * a SwitchButtonViewModel on first access.
 */
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ClassicButton;
using Trainer.Model.Item.Library.SwitchButton.ViewModel;

namespace Trainer.Model.Item.Library.SwitchButton
{
    [System.Serializable]
    public sealed class SwitchButtonItem : ClassicButtonItem
    {
        [XLSheetColumn(18, Header = "Привязка SwitchButton")]
        [Tag]
        public string SwitchButtonSource { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Uses the inherited _viewModel field; the first read creates and caches a view model
            // for this item.
            get => _viewModel ?? (_viewModel = new SwitchButtonViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore] 
        public override string ItemName { get; } = "SwitchButton";

        public SwitchButtonItem()
        {
            Name = ItemName;
            Text = ItemName;
        }

        public override ModelFormItem Copy()
        {
            // Only the switch tag is set here; CopyTo is applied afterward.
            SwitchButtonItem newItem = new SwitchButtonItem
            {
                SwitchButtonSource = this.SwitchButtonSource
            };
            CopyTo(newItem);
            return newItem;
        }
    }
}
