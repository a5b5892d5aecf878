/*
 * Compares variable values: numeric or bool pairs as doubles within a tolerance, other pairs by
 * Equals.
 */
using System;

namespace Shared.Utils
{
    /// <summary>
    /// Сравнение значений переменных: числа сравниваются с погрешностью, остальное по равенству.
    /// </summary>
    public static class CommonUtil
    {
        public static bool AreClose(IComparable value1, IComparable value2)
        {
            if (value1 == null || value2 == null)
            {
                // Two nulls match; a null never matches a non-null.
                return value1 == null && value2 == null;
            }
            if (IsNumber(value1) && IsNumber(value2))
            {
                // Mixed types compare by value: int 3 and double 3.0 are close, and bool true
                // equals int 1 as 1.0.
                return DoubleUtil.AreClose(Convert.ToDouble(value1), Convert.ToDouble(value2));
            }
            return value1.Equals(value2);
        }

        private static bool IsNumber(IComparable value)
        {
            return value is double || value is float || value is decimal || value is int || value is long ||
                   value is short || value is byte || value is uint || value is ulong || value is ushort ||
                   value is sbyte || value is bool;
        }
    }
}
