// Stand-in for ScottPlot 4.1 (ScottPlot.WPF package, not served here): the enums MarkerShape, LineStyle
// (namespace ScottPlot) and Edge (ScottPlot.Renderable), with the members the current trends (004) use.
namespace ScottPlot
{
    public enum MarkerShape
    {
        filledCircle,
        openCircle
    }

    public enum LineStyle
    {
        Solid,
        Dot
    }
}

namespace ScottPlot.Renderable
{
    public enum Edge
    {
        Left,
        Right,
        Bottom
    }
}
