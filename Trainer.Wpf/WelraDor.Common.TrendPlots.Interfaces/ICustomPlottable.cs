using System;
using System.Drawing;
using ScottPlot.Plottable;

namespace WelraDor.Common.TrendPlots.Interfaces
{
    /// <summary>
    /// Серия тренда, в которую добавляются точки (X, Y).
    /// </summary>
    public interface ICustomPlottable<T> : IPlottable
    {
        int Count { get; }
        Color Color { get; set; }

        /// <summary>Точка (X, Y) по номеру.</summary>
        Tuple<T, T> this[int index] { get; }

        void Add(T x, T y);
        void AddRange(T[] xs, T[] ys);
        void RemoveAt(int index);
        void Clear();
        T[] GetXs();
        T[] GetYs();
    }
}
