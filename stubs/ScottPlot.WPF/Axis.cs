// Stand-in for ScottPlot 4.1 ScottPlot.Renderable.Axis and AxisDimensions (ScottPlot.WPF package, not served here):
// an axis keeps its edge, index, range (Dims), boundary, colour, grid flag and tick label format.
using System;
using System.Globalization;
using Color = System.Drawing.Color;

namespace ScottPlot.Renderable
{
    public class AxisDimensions
    {
        public double Min { get; private set; } = -10;
        public double Max { get; private set; } = 10;
        public double LowerBound { get; private set; } = double.NegativeInfinity;
        public double UpperBound { get; private set; } = double.PositiveInfinity;
        public double Span => Max - Min;

        /// <summary>Размер области данных вдоль оси в пикселях (задаётся при отрисовке).</summary>
        public double DataSizePx { get; internal set; }
        public double PxPerUnit => DataSizePx / Span;

        public void SetAxis(double? min, double? max)
        {
            var newMin = min ?? Min;
            var newMax = max ?? Max;
            if (double.IsNaN(newMin) || double.IsNaN(newMax) || newMax <= newMin)
            {
                return;
            }
            var boundedMin = Math.Max(newMin, LowerBound);
            var boundedMax = Math.Min(newMax, UpperBound);
            (Min, Max) = boundedMax > boundedMin ? (boundedMin, boundedMax) : (newMin, newMax);
        }

        public void SetBounds(double lower, double upper)
        {
            LowerBound = lower;
            UpperBound = upper;
            SetAxis(Min, Max);
        }

        public void Pan(double units) => SetAxis(Min + units, Max + units);

        /// <summary>Дробь больше 1 приближает, меньше 1 отдаляет.</summary>
        public void Zoom(double frac, double? zoomTo = null)
        {
            var center = zoomTo ?? (Min + Max) / 2;
            SetAxis(center - (center - Min) / frac, center + (Max - center) / frac);
        }
    }

    public class Axis
    {
        private Func<double, string> _tickLabelFormat;
        private bool _dateTimeFormat;

        public Edge Edge { get; }
        public int AxisIndex { get; }
        public string Title { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Only the bottom edge counts as horizontal here, while ScottPlot also treats the top edge
        /// as horizontal.
        /// </summary>
        public bool IsHorizontal => Edge == Edge.Bottom;
        public bool GridVisible { get; private set; } = true;
        public Color AxisColor { get; private set; } = System.Drawing.Color.Black;
        public AxisDimensions Dims { get; } = new AxisDimensions();

        public Axis(Edge edge, int axisIndex)
        {
            Edge = edge;
            AxisIndex = axisIndex;
        }

        public void Grid(bool enable) => GridVisible = enable;

        public void Hide(bool hidden = true) => IsVisible = !hidden;

        public void Color(Color color) => AxisColor = color;

        public void SetBoundary(double min = double.NegativeInfinity, double max = double.PositiveInfinity) => Dims.SetBounds(min, max);

        public void DateTimeFormat(bool enable) => _dateTimeFormat = enable;

        public void TickLabelFormat(Func<double, string> tickFormatter) => _tickLabelFormat = tickFormatter;

        public string FormatTick(double value)
        {
            if (_tickLabelFormat != null)
            {
                return _tickLabelFormat(value);
            }
            // Date ticks here always show the full date and time in the current culture, whereas
            // ScottPlot chooses the shown units from the visible span.
            return _dateTimeFormat
                ? DateTime.FromOADate(value).ToString(CultureInfo.CurrentCulture)
                : value.ToString("G4", CultureInfo.CurrentCulture);
        }
    }
}
