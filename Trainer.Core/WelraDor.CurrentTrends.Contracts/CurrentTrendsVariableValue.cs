using System;
using System.Globalization;

namespace WelraDor.CurrentTrends.Contracts
{
    /// <summary>
    /// Значение переменной тренда: источник, время (такты), значение строкой и его тип.
    /// </summary>
    public class CurrentTrendsVariableValue
    {
        public string Source { get; set; }
        public long Timestamp { get; set; }
        public string Value { get; set; }
        public TypeCode ValueTypeCode { get; set; }

        /// <summary>
        /// Значение числом (строка записана в текущей культуре); NaN, если не разбирается.
        /// </summary>
        public double ToDouble()
        {
            return double.TryParse(Value, NumberStyles.Float, CultureInfo.CurrentCulture, out var result) ? result : double.NaN;
        }
    }
}
