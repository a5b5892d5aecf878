/*
 * Turns a flip flag into a scale factor; only a boxed true gives -1, so null or any other value
 * leaves the element unflipped, and conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Trainer.Model.Item.Views
{
    /// <summary>
    /// Отражение элемента: true → масштаб −1, false → 1.
    /// </summary>
    public sealed class FlipScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is true ? -1.0 : 1.0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
