/*
 * Tests two doubles for equality within a tolerance that grows with their magnitude.
 */
using System;

namespace Shared.Utils
{
    /// <summary>
    /// Сравнение чисел с плавающей точкой с учётом погрешности.
    /// </summary>
    public static class DoubleUtil
    {
        private const double Epsilon = 2.2204460492503131e-016;

        public static bool AreClose(this double value1, double value2)
        {
            if (value1.Equals(value2))
            {
                return true;
            }
            // The +10 keeps a tolerance near zero: 0 and 1e-16 give eps ≈ 2.2e-15, so they count
            // as close.
            var eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * Epsilon;
            var delta = value1 - value2;
            return -eps < delta && eps > delta;
        }
    }
}
