/*
 * Draws a trend with the area under its curve filled. The series pixels get one extra point under
 * the first and one under the last, at the bottom edge of the data area, and the whole list is
 * drawn as one geometry. Fill off gives no brush, and the outline is drawn only when LineWidth is
 * positive.
 */
using System.Windows;
using System.Windows.Media;
using ScottPlot;

namespace WelraDor.Common.TrendPlots.Plottables
{
    /// <summary>
    /// Тренд с заливкой под кривой до нижнего края графика.
    /// </summary>
    public class TrendPolygon : TrendPlottable
    {
        public bool Fill { get; set; } = true;
        public System.Drawing.Color FillColor { get; set; }
        public System.Drawing.Color LineColor { get; set; }

        /// <summary>Цвет заливки и линии вместе.</summary>
        public override System.Drawing.Color Color
        {
            get => FillColor;
            set
            {
                FillColor = value;
                LineColor = value;
            }
        }

        public override void Render(PlotDimensions dims, DrawingContext dc)
        {
            var pixels = GetPixels(dims, false);
            if (pixels.Count == 0)
            {
                return;
            }
            var bottom = dims.DataOffsetY + dims.DataHeight;
            // With pixels (100,40),(150,20) and bottom 300, the list becomes
            // (100,300),(100,40),(150,20),(150,300).
            pixels.Insert(0, new Point(pixels[0].X, bottom));
            pixels.Add(new Point(pixels[pixels.Count - 1].X, bottom));
            dc.DrawGeometry(Fill ? ToBrush(FillColor) : null, LineWidth > 0 ? new Pen(ToBrush(LineColor), LineWidth) : null,
                ToGeometry(pixels, true));
        }
    }
}
