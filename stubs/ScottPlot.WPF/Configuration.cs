// Stand-in for ScottPlot 4.1 ScottPlot.Control.Configuration (ScottPlot.WPF package, not served here):
// which mouse actions WpfPlot answers.
namespace ScottPlot.Control
{
    public class Configuration
    {
        public bool LeftClickDragPan { get; set; } = true;
        public bool RightClickDragZoom { get; set; } = true;
        public bool ScrollWheelZoom { get; set; } = true;
    }
}
