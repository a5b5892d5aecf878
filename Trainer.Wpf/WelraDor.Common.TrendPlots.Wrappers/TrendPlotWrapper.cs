using System;
using System.Linq;
using ScottPlot;
using WelraDor.Common.TrendPlots.Interfaces;

namespace WelraDor.Common.TrendPlots.Wrappers
{
    /// <summary>
    /// Управление осями графика трендов: окно времени, сдвиг, масштаб, автомасштаб значений.
    /// </summary>
    public class TrendPlotWrapper
    {
        private const double ZoomOutFraction = .9;
        private const double ZoomInFraction = 1.1;

        public WpfPlot TrendPlot { get; set; }

        public void Refresh()
        {
            TrendPlot?.Refresh();
        }

        /// <summary>Показывает последние duration до текущего времени.</summary>
        public void Zoom(TimeSpan duration)
        {
            var now = DateTime.Now;
            TrendPlot?.Plot.SetAxisLimitsX(now.Subtract(duration).ToOADate(), now.ToOADate());
        }

        /// <summary>Сдвигает окно времени назад на percent процентов его ширины.</summary>
        public void Reverse(int percent)
        {
            ShiftX(-percent);
        }

        /// <summary>Сдвигает окно времени вперёд на percent процентов его ширины.</summary>
        public void Forward(int percent)
        {
            ShiftX(percent);
        }

        /// <summary>Переносит окно времени той же ширины к текущему времени.</summary>
        public void ShiftToCurrentX()
        {
            if (TrendPlot != null)
            {
                var now = DateTime.Now.ToOADate();
                TrendPlot.Plot.SetAxisLimitsX(now - TrendPlot.Plot.XAxis.Dims.Span, now);
                Refresh();
            }
        }

        /// <summary>Расширяет окно времени (к его правому краю).</summary>
        public void IncreaseXAxes()
        {
            ZoomX(ZoomOutFraction);
        }

        /// <summary>Сужает окно времени (к его правому краю).</summary>
        public void DecreaseXAxes()
        {
            ZoomX(ZoomInFraction);
        }

        /// <summary>
        /// Подгоняет каждую вертикальную ось под значения её видимых серий в окне времени.
        /// </summary>
        public void AxisAutoAllY()
        {
            if (TrendPlot == null)
            {
                return;
            }
            var x = TrendPlot.Plot.XAxis.Dims;
            var series = TrendPlot.Plot.GetPlottables().OfType<ICustomPlottable<double>>().Where(p => p.IsVisible);
            foreach (var axisSeries in series.GroupBy(p => p.YAxisIndex))
            {
                var ys = axisSeries.SelectMany(p => p.GetXs().Zip(p.GetYs()))
                    .Where(point => point.First >= x.Min && point.First <= x.Max)
                    .Select(point => point.Second)
                    .ToArray();
                if (ys.Length == 0)
                {
                    continue;
                }
                var min = ys.Min();
                var max = ys.Max();
                var margin = max > min ? (max - min) * .05 : Math.Max(Math.Abs(max) * .05, 1);
                TrendPlot.Plot.GetAxis(false, axisSeries.Key).Dims.SetAxis(min - margin, max + margin);
            }
            Refresh();
        }

        public void AxisZoom(double xFrac, double yFrac, double? zoomToX, double? zoomToY, int xAxisIndex, int yAxisIndex)
        {
            TrendPlot?.Plot.AxisZoom(xFrac, yFrac, zoomToX, zoomToY, xAxisIndex, yAxisIndex);
        }

        private void ShiftX(int percent)
        {
            if (TrendPlot != null)
            {
                var dims = TrendPlot.Plot.XAxis.Dims;
                dims.Pan(dims.Span * percent / 100);
                Refresh();
            }
        }

        private void ZoomX(double fraction)
        {
            if (TrendPlot != null)
            {
                TrendPlot.Plot.AxisZoom(fraction, 1, TrendPlot.Plot.XAxis.Dims.Max);
                Refresh();
            }
        }
    }
}
