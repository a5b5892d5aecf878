using System;

namespace Trainer.Trend.Storage
{
    /// <summary>
    /// Точка тренда: время чтения и значение.
    /// </summary>
    public sealed class TrendItem
    {
        public DateTime Time { get; }
        public double Value { get; }

        public TrendItem(DateTime time, double value)
        {
            Time = time;
            Value = value;
        }
    }
}
