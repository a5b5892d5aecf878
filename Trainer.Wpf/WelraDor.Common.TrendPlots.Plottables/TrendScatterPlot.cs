/*
 * Draws a trend as a solid line through DrawLine, passing MarkerSize and asking GetPixels for the
 * step form when StepDisplay is set. The constructor adds points only when both arrays are
 * non-null; otherwise the series starts empty.
 */
using System.Windows.Media;
using ScottPlot;

namespace WelraDor.Common.TrendPlots.Plottables
{
    /// <summary>
    /// Тренд линией, ступенями при StepDisplay (значение держится до следующей точки).
    /// </summary>
    public class TrendScatterPlot : TrendPlottable
    {
        public override System.Drawing.Color Color { get; set; }
        public float MarkerSize { get; set; } = 5;
        public string Label { get; set; }
        public bool StepDisplay { get; set; }

        public TrendScatterPlot(double[] xs, double[] ys)
        {
            if (xs != null && ys != null)
            {
                AddRange(xs, ys);
            }
        }

        public override void Render(PlotDimensions dims, DrawingContext dc)
        {
            DrawLine(dc, GetPixels(dims, StepDisplay), DashStyles.Solid, MarkerSize, false);
        }
    }
}
