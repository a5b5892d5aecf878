/*
 * Design-time view model for the date/time label, made of auto-properties that hold fixed sample
 * values with no model behind them. The constructor repeats DateTimeLabelItem's defaults: Arial at
 * size 15 with normal weight and style, a 150 by 25 size, black text on white, the format
 * dd.MM.yyyy HH:mm:ss, local system time and centered text. Fonts here are WPF types, while the
 * item keeps them as strings.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.DateTimeLabel.ViewModel.Design
{
    public sealed class DateTimeLabelViewModelDesign : BaseFormItemViewModel
    {
        public DateTime CurrentTime { get; set; }

        #region Binding Properties

        public string ForegroundColor { get; set; }

        public string BackgroundColor { get; set; }

        public string DateTimeFormat { get; set; }

        public bool IsLocalSystemTime { get; set; }

        public TextAlignment TextLabelAlignment { get; set; }

        public FontFamily FontFamilyName { get; set; }

        public double FontSize { get; set; }

        public FontWeight TextFontWeight { get; set; }

        public FontStyle TextFontStyle { get; set; }

        #endregion

        public DateTimeLabelViewModelDesign()
        {
            FontFamilyName = new FontFamily("Arial");
            FontSize = 15.0;
            TextFontWeight = FontWeights.Normal;
            TextFontStyle = FontStyles.Normal;

            ItemWidth = 150.0;
            ItemHeight = 25.0;
            ForegroundColor = Colors.Black.ToString();
            BackgroundColor = Colors.White.ToString();
            DateTimeFormat = "dd.MM.yyyy HH:mm:ss";
            IsLocalSystemTime = true;
            TextLabelAlignment = TextAlignment.Center;

            // Taken once at construction; nothing here advances it afterwards.
            CurrentTime = DateTime.Now;
        }

        public override string ToString()
        {
            return DateTimeLabelItem.DESCRIPTION;
        }

    }
}
