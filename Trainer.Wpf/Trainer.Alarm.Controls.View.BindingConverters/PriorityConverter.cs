using System;
using System.Globalization;
using System.Windows.Data;

using Trainer.Alarm.Storage;

namespace Trainer.Alarm.Controls.View.BindingConverters
{
    /// <summary>
    /// One-way converter from AlarmPriority to a short label for the alarm list.
    /// </summary>
    [ValueConversion(typeof(AlarmPriority), typeof(string))]
    public class PriorityConverter : IValueConverter
    {
        /// <summary>
        /// Converts an <see cref="AlarmPriority" /> enumerator to a string.
        /// </summary>
        /// <param name="value">
        /// A <see cref="AlarmPriority" /> enumerator representing the type of priority.
        /// </param>
        /// <param name="targetType">
        /// The type, which is expected to be <see cref="string" />.
        /// </param>
        /// <param name="parameter">
        /// An object referring to the intended type, which is expected to be <see cref="string" />.
        /// </param>
        /// <param name="culture">
        /// The culture to be used in the converter, which may be null.
        /// </param>
        /// <returns>
        /// A string representing the type of priority.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// An <see cref="AlarmPriority" /> enumerator was not used in this converter class.
        /// </exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value is not an AlarmPriority, so it also throws.
            if (value is AlarmPriority)
            {
                // Check to see if the value converted to an urgent priority alarm.
                AlarmPriority priority = (AlarmPriority)value;
                if (priority == AlarmPriority.Critical)
                {
                    return "U 00";
                }
                // Check to see if the value converted to a high priority alarm.
                if (priority == AlarmPriority.High)
                {
                    return "H 00";
                }
                // Check to see if the value converted to a low priority alarm.
                if (priority == AlarmPriority.Low)
                {
                    return "L 00";
                }
                // Check to see if the value converted to an emergency priority alarm.
                if (priority == AlarmPriority.Emergency)
                {
                    return "E 00";
                }
            }
            else
            {
                throw new InvalidOperationException("This converter class can only be used with AlarmPriority values.");
            }

            // Any other priority maps to an empty label.
            return string.Empty;
        }

        /// <summary>
        /// This method is not used in this converter class.
        /// </summary>
        /// <param name="value">
        /// A string representing the type of priority.
        /// </param>
        /// <param name="targetType">
        /// The type, which is expected to be <see cref="AlarmPriority" />.
        /// </param>
        /// <param name="parameter">
        /// An object referring to the intended type, which is expected to be <see cref="AlarmPriority" />.
        /// </param>
        /// <param name="culture">
        /// The culture to be used in the converter, which may be null.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// This method is always unsupported.
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way; bindings that use it must not write back.
            throw new NotSupportedException();
        }
    }
}
