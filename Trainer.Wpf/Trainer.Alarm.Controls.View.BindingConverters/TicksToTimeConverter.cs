/*
 * Formats a tick count as a date and time for alarm views; the conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Trainer.Alarm.Controls.View.BindingConverters
{
    /// <summary>
    /// Переводит время в тиках в строку "дд.ММ.гггг ЧЧ:мм:сс".
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class TicksToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed long, or the cast throws; the invariant culture keeps the
            // separators fixed whatever culture the binding passes.
            return new DateTime((long)value).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
