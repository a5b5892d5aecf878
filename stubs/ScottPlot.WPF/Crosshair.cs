// Stand-in for ScottPlot 4.1 ScottPlot.Plottable.Crosshair (ScottPlot.WPF package, not served here):
// only the visibility flag that the current trends read.
namespace ScottPlot.Plottable
{
    public class Crosshair
    {
        public bool IsVisible { get; set; } = true;
    }
}
