/*
 * Draws a trend through DrawLine with the unstepped pixels. LineStyle.Dot gives a dotted dash
 * style and every other LineStyle a solid one. Only MarkerShape.openCircle sets DrawLine's last
 * flag, so all other marker shapes are treated alike.
 */
using System.Windows.Media;
using ScottPlot;

namespace WelraDor.Common.TrendPlots.Plottables
{
    /// <summary>
    /// Тренд линией или точками (LineStyle) с маркерами в точках.
    /// </summary>
    public class TrendScatterPlotList : TrendPlottable
    {
        public override System.Drawing.Color Color { get; set; }
        public float MarkerSize { get; set; } = 5;
        public string Label { get; set; }
        public MarkerShape MarkerShape { get; set; } = MarkerShape.filledCircle;
        public LineStyle LineStyle { get; set; } = LineStyle.Solid;

        public override void Render(PlotDimensions dims, DrawingContext dc)
        {
            DrawLine(dc, GetPixels(dims, false), LineStyle == LineStyle.Dot ? DashStyles.Dot : DashStyles.Solid,
                MarkerSize, MarkerShape == MarkerShape.openCircle);
        }
    }
}
