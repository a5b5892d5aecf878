// Stand-in for ScottPlot 4.1 ScottPlot.Plottable.IPlottable (ScottPlot.WPF package, not served here).
// The real one renders to a System.Drawing bitmap; this one draws on a WPF DrawingContext.
using System.Windows.Media;

namespace ScottPlot.Plottable
{
    public interface IPlottable
    {
        bool IsVisible { get; set; }
        int YAxisIndex { get; set; }

        void Render(PlotDimensions dims, DrawingContext dc);
    }
}
