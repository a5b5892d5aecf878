/*
 * Serializable model for the date/time label. It holds text and background colors as color
 * strings, a .NET date/time format string, a flag choosing local system time over a bound value,
 * the text alignment, and font settings stored as strings. The constructor sets the defaults and
 * ViewModel creates a DateTimeLabelViewModel on the first read. Save writes the item to XML as a
 * ModelFormItem when FileName is set. Copy transfers every property declared here before the base
 * CopyTo fills in the rest.
 */
using Shared.Other;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.DateTimeLabel.ViewModel;

namespace Trainer.Model.Item.Library.DateTimeLabel
{
    [System.Serializable]
    public sealed class DateTimeLabelItem : ModelFormItem
    {
        public const string DESCRIPTION = "DateTime Label";

        [XmlIgnore] private IFormItemViewModel _viewModel = null;

        /// <summary>
        /// The five display settings map to sheet columns 15 to 19 under these headers; the font
        /// settings below carry no XLSheetColumn attribute.
        /// </summary>
        [XLSheetColumn(15, Header = "ForegroundColor")]
        public string ForegroundColor { get; set; }

        [XLSheetColumn(16, Header = "BackgroundColor")]
        public string BackgroundColor { get; set; }

        [XLSheetColumn(17, Header = "DateTimeFormat")]
        public string DateTimeFormat { get; set; }

        [XLSheetColumn(18, Header = "IsLocalSystemTime")]
        public bool IsLocalSystemTime { get; set; }

        [XLSheetColumn(19, Header = "TextLabelAlignment")]
        public TextAlignment TextLabelAlignment { get; set; }

        /// <summary>
        /// The font settings are plain strings here; DateTimeLabelViewModel converts them to and
        /// from FontFamily, FontWeight and FontStyle.
        /// </summary>
        public string FontFamilyName { get; set; }

        public double FontSize { get; set; }

        public string TextFontWeight { get; set; }

        public string TextFontStyle { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Created on the first read with this item as its model, then cached; XmlIgnore keeps
            // it out of the XML.
            get => _viewModel ??= new DateTimeLabelViewModel(this);
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

        public DateTimeLabelItem()
        {
            ItemSize = new Size(150.0, 25.0);
            Name = ItemName;

            FontFamilyName = "Arial";
            FontSize = 15.0;
            // Stored in ToString form, the same form the view model's setters write and the one
            // its getters read back through FontHelper.
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();

            ForegroundColor = Colors.Black.ToString();
            BackgroundColor = Colors.White.ToString();
            // The format uses day, month, four-digit year and 24-hour time, matching the
            // design-time sample.
            DateTimeFormat = "dd.MM.yyyy HH:mm:ss";
            IsLocalSystemTime = true;
            TextLabelAlignment = TextAlignment.Center;
        }

        public override void Save()
        {
            // Saving is skipped when FileName is null or empty.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // Each property declared in this class is listed here. A property added later but left
            // out of this initializer keeps its constructor default in the copy unless CopyTo sets
            // it.
            var itemCopy = new DateTimeLabelItem()
            {
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextFontWeight = TextFontWeight,
                TextFontStyle = TextFontStyle,
                ForegroundColor = ForegroundColor,
                BackgroundColor = BackgroundColor,
                DateTimeFormat = DateTimeFormat,
                IsLocalSystemTime = IsLocalSystemTime,
                TextLabelAlignment = TextLabelAlignment,
            };

            // Runs after the initializer, so the values handled by the base class are filled in on
            // the same new instance.
            CopyTo(itemCopy);

            return itemCopy;
        }


    }
}
