// Stand-in for ScottPlot 4.1 ScottPlot.Plot (ScottPlot.WPF package, not served here):
// keeps the plottables and axes it is given, and sets and zooms axis ranges.
using System.Collections.Generic;
using System.Linq;
using ScottPlot.Plottable;
using ScottPlot.Renderable;
using Color = System.Drawing.Color;

namespace ScottPlot
{
    public class Plot
    {
        private readonly List<IPlottable> _plottables = new List<IPlottable>();
        private readonly List<Axis> _axes = new List<Axis>();

        public Axis XAxis { get; }
        public Axis YAxis { get; }
        public string TitleText { get; private set; }

        /// <summary>
        /// Only a bottom X axis and a left Y axis, both with index 0, are created here. ScottPlot's
        /// Plot also starts with a top X axis and a right Y axis with index 1, so here a right axis
        /// exists only once AddAxis adds it.
        /// </summary>
        public Plot()
        {
            XAxis = new Axis(Edge.Bottom, 0);
            YAxis = new Axis(Edge.Left, 0);
            _axes.Add(XAxis);
            _axes.Add(YAxis);
        }

        public void Title(string label) => TitleText = label;

        public Axis AddAxis(Edge edge, int axisIndex, string title = null, Color? color = null)
        {
            var axis = new Axis(edge, axisIndex) { Title = title };
            axis.Color(color ?? Color.Black);
            lock (_axes)
            {
                _axes.Add(axis);
            }
            return axis;
        }

        public void RemoveAxis(Axis axis)
        {
            lock (_axes)
            {
                _axes.Remove(axis);
            }
        }

        public MarkerPlot AddPoint(double x, double y, Color? color = null, float size = 5,
            MarkerShape shape = MarkerShape.filledCircle)
        {
            var marker = new MarkerPlot { X = x, Y = y, Color = color ?? Color.Black, MarkerSize = size, MarkerShape = shape };
            Add(marker);
            return marker;
        }

        public void Add(IPlottable plottable)
        {
            lock (_plottables)
            {
                _plottables.Add(plottable);
            }
        }

        public void Remove(IPlottable plottable)
        {
            lock (_plottables)
            {
                _plottables.Remove(plottable);
            }
        }

        public IPlottable[] GetPlottables()
        {
            lock (_plottables)
            {
                return _plottables.ToArray();
            }
        }

        public Axis[] GetAxes()
        {
            lock (_axes)
            {
                return _axes.ToArray();
            }
        }

        /// <summary>Ось по направлению и индексу; если такой нет — основная.</summary>
        public Axis GetAxis(bool horizontal, int axisIndex)
        {
            return GetAxes().FirstOrDefault(a => a.IsHorizontal == horizontal && a.AxisIndex == axisIndex)
                   ?? (horizontal ? XAxis : YAxis);
        }

        public void SetAxisLimitsX(double xMin, double xMax, int xAxisIndex = 0) =>
            GetAxis(true, xAxisIndex).Dims.SetAxis(xMin, xMax);

        public void AxisZoom(double xFrac = 1, double yFrac = 1, double? zoomToX = null, double? zoomToY = null,
            int xAxisIndex = 0, int yAxisIndex = 0)
        {
            GetAxis(true, xAxisIndex).Dims.Zoom(xFrac, zoomToX);
            GetAxis(false, yAxisIndex).Dims.Zoom(yFrac, zoomToY);
        }
    }
}
