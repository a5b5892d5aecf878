/*
 * Holds the persisted settings of the startup timer form item: its control and elapsed-time tags,
 * demo time, time format, colors, border and font. Fonts are stored as strings and the demo time
 * as a tick count, and StartupTimerViewModel converts them to WPF types. The view model is created
 * on first access, and Save and Copy handle writing and cloning.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Shared.TimePicker;
using Trainer.Model.Item.Interfaces;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Library.StartupTimer.ViewModel;

namespace Trainer.Model.Item.Library.StartupTimer
{
    [System.Serializable]
    public sealed class StartupTimerItem : ModelFormItem
    {
        #region Fields

        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        #endregion

        #region Properties

        /// <summary>
        /// The XLSheetColumn attributes number these settings 14 to 18 and give each a header.
        /// </summary>
        [XLSheetColumn(14, Header = "Управляющая привязка")] [Tag]
        public string ControlSource { get; set; }

        [XLSheetColumn(15, Header = "Привязка с истекшим временем")] [Tag]
        public string TimeElapsedSource { get; set; }

        /// <summary>
        /// Tick count of the demo time; zero by default.
        /// </summary>
        public long TimeElapsedDemo { get; set; }

        public TimePickerFormats TimeElapsedFormat { get; set; }

        [XLSheetColumn(16, Header = "Цвет истекшего времени")]
        public Color TimeElapsedColor { get; set; }

        [XLSheetColumn(17, Header = "Цвет фона")]
        public Color BackgroundColor { get; set; }

        [XLSheetColumn(18, Header = "Цвет рамки")]
        public Color BorderColor { get; set; }

        public double BorderThickness { get; set; }

        public string FontFamilyName { get; set; }

        public double FontSize { get; set; }

        public string TextFontWeight { get; set; }

        public string TextFontStyle { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The first read builds and caches a view model for this item; the setter can replace
            // it.
            get => _viewModel ?? (_viewModel = new StartupTimerViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore] 
        public override string ItemName { get; } = "Startup Timer";
        #endregion

        public StartupTimerItem()
        {
            // Defaults here mirror those in StartupTimerViewModelDesign; font weight and style
            // keep the string form of the WPF values.
            ItemSize = new Size(66.0, 23.0);
            Name = ItemName;
            BorderThickness = 1;
            FontFamilyName = "Times New Roman";
            FontSize = 15;
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();
            TimeElapsedColor = Colors.White;
            BackgroundColor = Colors.Gray;
            BorderColor = Colors.Black;
            this.TimeElapsedDemo = TimeSpan.Zero.Ticks;
            this.TimeElapsedFormat = TimePickerFormats.TimeOnly;
        }

        #region Methods
        public override void Save()
        {
            // Nothing is written when FileName is null or empty; the item is serialized as the
            // base ModelFormItem type.
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
            }
        }

        public override ModelFormItem Copy()
        {
            // Copies each property declared in this class, including both tags, so the clone reads
            // and writes the same tags; CopyTo is then applied to the new item.
            StartupTimerItem newItem = new StartupTimerItem()
            {
                BorderThickness = BorderThickness,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextFontWeight = TextFontWeight,
                TextFontStyle = TextFontStyle,
                TimeElapsedColor = TimeElapsedColor,
                BackgroundColor = BackgroundColor,
                BorderColor = BorderColor,
                ControlSource = ControlSource,
                TimeElapsedSource = TimeElapsedSource,
                TimeElapsedDemo = TimeElapsedDemo,
                TimeElapsedFormat = TimeElapsedFormat
            };

            CopyTo(newItem);

            return newItem;
        }
        #endregion
    }
}
