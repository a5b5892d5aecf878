// Stand-in for ScottPlot 4.1 ScottPlot.Plottable.MarkerPlot (ScottPlot.WPF package, not served here):
// one marker at (X, Y), drawn as a filled or open circle.
using System.Windows;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace ScottPlot.Plottable
{
    /// <summary>
    /// Draws one circle of diameter MarkerSize, centred at (X, Y) converted to pixels by
    /// PlotDimensions, onto a WPF DrawingContext rather than the System.Drawing bitmap ScottPlot
    /// renders to.
    /// </summary>
    public class MarkerPlot : IPlottable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Color Color { get; set; }
        public float MarkerSize { get; set; } = 5;
        public float MarkerLineWidth { get; set; } = 1;
        public MarkerShape MarkerShape { get; set; } = MarkerShape.filledCircle;
        public bool IsVisible { get; set; } = true;
        public int YAxisIndex { get; set; }

        public void Render(PlotDimensions dims, DrawingContext dc)
        {
            var brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Color.A, Color.R, Color.G, Color.B));
            var center = new Point(dims.GetPixelX(X), dims.GetPixelY(Y));
            if (MarkerShape == MarkerShape.openCircle)
            {
                dc.DrawEllipse(null, new Pen(brush, MarkerLineWidth), center, MarkerSize / 2, MarkerSize / 2);
            }
            else
            {
                dc.DrawEllipse(brush, null, center, MarkerSize / 2, MarkerSize / 2);
            }
        }
    }
}
