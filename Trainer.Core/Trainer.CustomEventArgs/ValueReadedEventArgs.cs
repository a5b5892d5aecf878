/*
 * Carries one variable value read from a data source, with the source name and read time, and
 * turns that value into an int or a double through TagBinding.
 */
using System;
using DataAccess.CommonBinding;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Прочитанное значение переменной: источник, значение и время чтения.
    /// </summary>
    public class ValueReadedEventArgs : EventArgs
    {
        public string Source { get; }
        public IComparable Value { get; }
        public long Ticks { get; }

        public ValueReadedEventArgs(string source, IComparable value, long ticks)
        {
            Source = source;
            Value = value;
            Ticks = ticks;
        }

        public int ToInt()
        {
            return TagBinding.ToInt(Value);
        }

        public double ToDouble()
        {
            return TagBinding.ToDouble(Value);
        }
    }
}
