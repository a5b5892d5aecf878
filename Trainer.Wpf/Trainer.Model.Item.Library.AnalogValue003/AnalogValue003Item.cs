/*
 * Holds the saved configuration of an analog value display item: the clamp value and colours, text
 * format and font, the tag sources for border control and imitation, and a background/foreground
 * colour pair for each alarm state. The constructor fills in defaults. Copy and the XML serializer
 * in Save start from those defaults and overwrite them. The view model is created lazily from this
 * object and reads and writes these properties directly.
 */
namespace Trainer.Model.Item.Library.AnalogValue003
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;

    using Trainer.Model.Item.Interfaces;
    using Trainer.Model.Item.Library.AnalogValue003.ViewModel;
    using Trainer.Settings.Common;

    using CustomAttributes;

    /// <summary>
    ///     AnalogValue003Item Class.
    /// </summary>
    [Serializable]
    public sealed class AnalogValue003Item : ModelFormItem
    {
        /// <summary>
        ///     The item description.
        /// </summary>
        public const string DESCRIPTION = "Analog Value 003";

        /// <summary>
        ///     The current view model.
        /// </summary>
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        /// <summary>
        /// The sheet column indexes run from 14 to 37 in declaration order. The four font
        /// properties below have no XLSheetColumn attribute.
        /// </summary>
        [XLSheetColumn(14, Header = "ClampValue")]
        public double ClampValue { get; set; }

        [XLSheetColumn(15, Header = "ClampForegroundColor")]
        public Color ClampForegroundColor { get; set; }

        [XLSheetColumn(16, Header = "ClampBackgroundColor")]
        public Color ClampBackgroundColor { get; set; }
        [XLSheetColumn(17, Header = "TextLabelAlignment")]
        public TextAlignment TextLabelAlignment { get; set; }
        [XLSheetColumn(18, Header = "Format")]
        public string Format { get; set; }
        /// <summary>
        /// Weight and style are kept as strings produced by ToString on the WPF values. The view
        /// model turns them back with FontHelper.
        /// </summary>
        public string FontFamilyName { get; set; }
        public double FontSize { get; set; }
        public string TextFontWeight { get; set; }
        public string TextFontStyle { get; set; }

        /// <summary>
        /// The three tag source strings carry the Tag attribute. The view model builds its stroke,
        /// imitation and imitation-value bindings from them.
        /// </summary>
        [XLSheetColumn(19, Header = "StrokeControlBinding")]
        [Tag]
        public string StrokeControlSource { get; set; }
        [XLSheetColumn(20, Header = "StrokeColorOn")]
        public Color StrokeColorOn { get; set; }
        [XLSheetColumn(21, Header = "StrokeColorOff")]
        public Color StrokeColorOff { get; set; }
        [XLSheetColumn(22, Header = "StrokeThicknessOn")]
        public double StrokeThicknessOn { get; set; }
        [XLSheetColumn(23, Header = "StrokeThicknessOff")]
        public double StrokeThicknessOff { get; set; }

        [XLSheetColumn(24, Header = "NRBackgroundColor")]
        public Color NRBackgroundColor { get; set; }
        [XLSheetColumn(25, Header = "HiHiBackgroundColor")]
        public Color HiHiBackgroundColor { get; set; }
        [XLSheetColumn(26, Header = "HiBackgroundColor")]
        public Color HiBackgroundColor { get; set; }
        [XLSheetColumn(27, Header = "LoBackgroundColor")]
        public Color LoBackgroundColor { get; set; }
        [XLSheetColumn(28, Header = "LoLoBackgroundColor")]
        public Color LoLoBackgroundColor { get; set; }
        [XLSheetColumn(29, Header = "FailBackgroundColor")]
        public Color FailBackgroundColor { get; set; }
        [XLSheetColumn(30, Header = "NRForegroundColor")]
        public Color NRForegroundColor { get; set; }
        [XLSheetColumn(31, Header = "HiHiForegroundColor")]
        public Color HiHiForegroundColor { get; set; }
        [XLSheetColumn(32, Header = "HiForegroundColor")]
        public Color HiForegroundColor { get; set; }
        [XLSheetColumn(33, Header = "LoForegroundColor")]
        public Color LoForegroundColor { get; set; }
        [XLSheetColumn(34, Header = "LoLoForegroundColor")]
        public Color LoLoForegroundColor { get; set; }
        [XLSheetColumn(35, Header = "FailForegroundColor")]
        public Color FailForegroundColor { get; set; }

        [XLSheetColumn(36, Header = "Imitation")]
        [Tag]
        public string ImitationSource { get; set; }
        [XLSheetColumn(37, Header = "PVImitation")]
        [Tag]
        public string PVImitationSource { get; set; }

        /// <summary>
        ///     Gets or sets the view model.
        /// </summary>
        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Built on first access from this item and cached. The setter can replace it, and
            // assigning null makes the next read build a new one. It is excluded from XML.
            get => _viewModel ?? (_viewModel = new AnalogValue003ViewModel(this));
            set => _viewModel = value;
        }

        /// <summary>
        ///     Gets the item name.
        /// </summary>
        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

        /// <summary>
        /// Defaults give a 66×23 item named after DESCRIPTION. In the clamp state it shows an
        /// orange box with black text, and it uses a black border of 1 that turns yellow with a
        /// thickness of 2 when On.
        /// </summary>
        public AnalogValue003Item()
        {
            ItemSize = new Size(66, 23);
            Name = ItemName;
            
            ClampValue = 0;
            ClampForegroundColor = Colors.Black;
            ClampBackgroundColor = Colors.Orange;
            TextLabelAlignment = TextAlignment.Center;
            Format = "F1";
            FontFamilyName = "Times New Roman";
            FontSize = 15;
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();

            StrokeColorOn = Colors.Yellow;
            StrokeColorOff = Colors.Black;
            StrokeThicknessOn = 2;
            StrokeThicknessOff = 1;

            // Alarm defaults: normal is white with black text, HH and LL are red with white text,
            // HI and LO are yellow with black text, and Fail is magenta with white text.
            NRBackgroundColor = Colors.White;
            HiHiBackgroundColor = Colors.Red;
            HiBackgroundColor = Colors.Yellow;
            LoBackgroundColor = Colors.Yellow;
            LoLoBackgroundColor = Colors.Red;
            FailBackgroundColor = Colors.Magenta;
            NRForegroundColor = Colors.Black;
            HiHiForegroundColor = Colors.White;
            HiForegroundColor = Colors.Black;
            LoForegroundColor = Colors.Black;
            LoLoForegroundColor = Colors.White;
            FailForegroundColor = Colors.White;
        }

        /// <summary>
        ///     Saves this instance.
        /// </summary>
        public override void Save()
        {
            // Without a file name, nothing is written. The item is serialized under the
            // ModelFormItem type rather than its own.
            if (!string.IsNullOrEmpty(FileName))
            {
                Shared.Other.SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
            }
        }

        /// <summary>
        ///     Copies data model.
        /// </summary>
        /// <returns>
        ///     A new item.
        /// </returns>
        public override ModelFormItem Copy()
        {
            // The object initializer runs after the constructor, so every one of the 28 properties
            // declared here replaces its default with this item's value. The cached view model is
            // not copied, so the copy builds its own on first access.
            var item = new AnalogValue003Item
                       {
                           ClampValue = ClampValue,
                           ClampForegroundColor = ClampForegroundColor,
                           ClampBackgroundColor = ClampBackgroundColor,
                           TextLabelAlignment = TextLabelAlignment,
                           Format = Format,
                           FontFamilyName = FontFamilyName,
                           FontSize = FontSize,
                           TextFontWeight = TextFontWeight,
                           TextFontStyle = TextFontStyle,
                           StrokeControlSource = StrokeControlSource,
                           StrokeColorOn = StrokeColorOn,
                           StrokeColorOff = StrokeColorOff,
                           StrokeThicknessOn = StrokeThicknessOn,
                           StrokeThicknessOff = StrokeThicknessOff,
                           NRBackgroundColor = NRBackgroundColor,
                           HiHiBackgroundColor = HiHiBackgroundColor,
                           HiBackgroundColor = HiBackgroundColor,
                           LoBackgroundColor = LoBackgroundColor,
                           LoLoBackgroundColor = LoLoBackgroundColor,
                           FailBackgroundColor = FailBackgroundColor,
                           NRForegroundColor = NRForegroundColor,
                           HiHiForegroundColor = HiHiForegroundColor,
                           HiForegroundColor = HiForegroundColor,
                           LoForegroundColor = LoForegroundColor,
                           LoLoForegroundColor = LoLoForegroundColor,
                           FailForegroundColor = FailForegroundColor,
                           ImitationSource = ImitationSource,
                           PVImitationSource = PVImitationSource
                       };
            // Common base-class state is copied by CopyTo after the class-specific values are set.
            CopyTo(item);
            return item;
        }
    }
}
