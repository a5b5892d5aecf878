using System;

namespace Trainer.Trend.Storage
{
    /// <summary>
    /// Новая точка тренда переменной Binding (источник привязки).
    /// </summary>
    public sealed class TrendItemEventArgs : EventArgs
    {
        public string Binding { get; }
        public TrendItem Item { get; }

        public TrendItemEventArgs(string binding, TrendItem item)
        {
            Binding = binding;
            Item = item;
        }
    }
}
