// Stand-in for ScottPlot 4.1 ScottPlot.PlotDimensions (ScottPlot.WPF package, not served here):
// the data area in pixels and the axis ranges a plottable is drawn with.
using ScottPlot.Renderable;

namespace ScottPlot
{
    public sealed class PlotDimensions
    {
        private readonly AxisDimensions _x;
        private readonly AxisDimensions _y;

        public double DataOffsetX { get; }
        public double DataOffsetY { get; }
        public double DataWidth { get; }
        public double DataHeight { get; }

        public PlotDimensions(AxisDimensions x, AxisDimensions y, double offsetX, double offsetY, double width, double height)
        {
            _x = x;
            _y = y;
            DataOffsetX = offsetX;
            DataOffsetY = offsetY;
            DataWidth = width;
            DataHeight = height;
        }

        public double GetPixelX(double x) => DataOffsetX + (x - _x.Min) / _x.Span * DataWidth;

        public double GetPixelY(double y) => DataOffsetY + DataHeight - (y - _y.Min) / _y.Span * DataHeight;
    }
}
