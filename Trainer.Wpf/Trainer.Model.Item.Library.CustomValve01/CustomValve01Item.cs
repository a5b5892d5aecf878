/*
 * Serializable model for the CustomValve01 valve, extending the command and state valve item with
 * an STT tag source string. It sets a 75 by 85 size and the closed, intermediate and opened
 * colors, and it creates its CustomValve01ViewModel on the first read of ViewModel. It saves
 * itself to XML as a ModelFormItem when a file name is set. Copy sets STTSource explicitly before
 * the base CopyTo fills in the rest.
 */
using Shared.Other;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.CustomValve01.ViewModel;
using Trainer.Model.Item.Valves;

namespace Trainer.Model.Item.Library.CustomValve01
{
    [System.Serializable]
    public sealed class CustomValve01Item : ValveCmdStateItem
    {
        public const string DESCRIPTION = "Custom Valve 01";

        [XmlIgnore] private IFormItemViewModel _viewModel = null;

        /// <summary>
        /// Exported to sheet column 43 under the header shown and marked with the Tag attribute;
        /// Copy transfers it explicitly in its initializer.
        /// </summary>
        [XLSheetColumn(43, Header = "Привязка STT")]
        [Tag]
        public string STTSource { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Built on the first access with this item as its model, then reused until the setter
            // replaces it.
            get => _viewModel ??= new CustomValve01ViewModel(this);
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

        public CustomValve01Item()
        {
            ItemSize = new Size(75, 85);
            Name = ItemName;

            ClosedColor = (Color)ColorConverter.ConvertFromString("#b5b5b5");
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;
        }

        public override void Save()
        {
            // Nothing is written when FileName is null or empty.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            var itemCopy = new CustomValve01Item()
            {
                STTSource = STTSource,
            };

            CopyTo(itemCopy);

            return itemCopy;
        }
    }
}
