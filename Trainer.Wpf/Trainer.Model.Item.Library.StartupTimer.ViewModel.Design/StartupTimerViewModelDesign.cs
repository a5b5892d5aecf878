/*
 * Supplies fixed sample values for the startup timer so a designer surface can render it without a
 * model item or data connection. The defaults match those the timer item sets in its own
 * constructor, and both bindings start from an empty tag.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Shared.TimePicker;
using Shared.FontOptions;
using Trainer.Model.Item.ViewModel;
using DataAccess.CommonBinding.ViewModel;

namespace Trainer.Model.Item.Library.StartupTimer.ViewModel.Design
{
    public sealed class StartupTimerViewModelDesign : BaseFormItemViewModel
    {
        /// <summary>
        /// Hides the inherited TimeElapsed with a plain settable property, so the design surface
        /// reads a fixed value instead of a live count.
        /// </summary>
        public new TimeSpan TimeElapsed { get; set; }

        public TagBindingViewModel ControlBinding { get; set; }
        public TagBindingViewModel TimeElapsedBinding { get; set; }

        /// <summary>
        /// Холостой ход таймера для окружения Blend <see cref="TimeSpan.TimeSpan()"/>.
        /// </summary>	
        public TimeSpan TimeElapsedDemo { get; set; }

        /// <summary>
        /// Формат показываемого в таймере времени <see cref="TimePickerFormats"/>.
        /// </summary>	
        public TimePickerFormats TimeElapsedFormat { get; set; }

        /// <summary>
        /// Цвет времени отсчета.
        /// </summary>	
        public Color TimeElapsedColor { get; set; }

        /// <summary>
        /// Цвет заливки компонента.
        /// </summary>	
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Цвет рамки.
        /// </summary>	
        public Color BorderColor { get; set; }

        public double BorderThickness { get; set; }

        public FontFamily FontFamilyName { get; set; }

        public double FontSize { get; set; }

        public FontWeight TextFontWeight { get; set; }

        public FontStyle TextFontStyle { get; set; }

        public StartupTimerViewModelDesign()
        {
            // 66 by 23 is the same size the timer item gives itself in its constructor.
            ItemWidth = 66;
            ItemHeight = 23;
            BorderThickness = 1;
            FontFamilyName = new FontFamily("Times New Roman");
            FontSize = 15;
            TextFontWeight = FontWeights.Normal;
            TextFontStyle = FontStyles.Normal;
            TimeElapsedColor = Colors.White;
            BackgroundColor = Colors.Gray;
            BorderColor = Colors.Black;
            ControlBinding = new TagBindingViewModel(string.Empty);
            TimeElapsedBinding = new TagBindingViewModel(string.Empty);
            TimeElapsedDemo = TimeSpan.Zero;
            TimeElapsedFormat = TimePickerFormats.TimeOnly;
            // Set last so the shown time equals the demo value assigned just above, zero here.
            TimeElapsed = TimeElapsedDemo;
        }

        /// <summary>
        /// Returns a fixed display name, the same text as the timer item's ItemName.
        /// </summary>
        public override string ToString() => "Startup Timer";
    }
}
