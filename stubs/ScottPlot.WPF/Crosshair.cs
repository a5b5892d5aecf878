// Stand-in for ScottPlot 4.1 ScottPlot.Plottable.Crosshair (ScottPlot.WPF package, not served here):
// a vertical and a horizontal line through (X, Y).
using System.Windows;
using System.Windows.Media;

namespace ScottPlot.Plottable
{
    public class Crosshair : IPlottable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public bool IsVisible { get; set; } = true;
        public int XAxisIndex { get; set; }
        public int YAxisIndex { get; set; }

        public void Render(PlotDimensions dims, DrawingContext dc)
        {
            var pen = new Pen(Brushes.Red, 1);
            var x = dims.GetPixelX(X);
            var y = dims.GetPixelY(Y);
            dc.DrawLine(pen, new Point(x, dims.DataOffsetY), new Point(x, dims.DataOffsetY + dims.DataHeight));
            dc.DrawLine(pen, new Point(dims.DataOffsetX, y), new Point(dims.DataOffsetX + dims.DataWidth, y));
        }
    }
}
