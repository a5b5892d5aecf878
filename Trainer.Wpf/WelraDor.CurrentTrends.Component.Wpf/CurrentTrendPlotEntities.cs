/*
 * Owns everything one trend variable draws on a ScottPlot WpfPlot: a data series in one of several
 * line styles, a left and a right Y axis (both hidden at first), and an open-circle marker for the
 * point nearest the mouse. Either constructor builds both axes and the marker on the given plot.
 * The first creates an empty series from the variable's line style, and the second takes over
 * another instance's series together with its points. Values come in through AddValue and
 * AddValues, are turned into (OLE date, double) pairs and appended to the series. Show, Hide,
 * ShowLeftAxis and ShowRightAxis choose which axis the series and marker use, and Detach removes
 * all four plottables from the plot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

using WelraDor.Common.FormattingValue;
using WelraDor.Common.TrendPlots.Extensions;
using WelraDor.Common.TrendPlots.Interfaces;
using WelraDor.Common.TrendPlots.Plottables;
using WelraDor.Common.TrendPlots.Wrappers;
using Shared.Utils;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;
using WelraDor.CurrentTrends.Contracts;

using ScottPlot;
using ScottPlot.Plottable;
using ScottPlot.Renderable;
using TrendLineStyle = WelraDor.Common.TrendPlots.TrendLineStyle;

namespace WelraDor.CurrentTrends.Component.Wpf;

/// <summary>
/// Axis choice, format and line style are read from the view model on each call, but colour and
/// limits reach the plottables only when UpdateColor or UpdateBoundary is called.
/// </summary>
public sealed class CurrentTrendPlotEntities : ISetYAxisScale
{
    private readonly WpfPlot _plot;
    private readonly CurrentTrendVariableViewModel _variable;

    private Color TrendColor => _variable?.TrendColor.ToDrawingColor() ?? Color.Black;

    private ICustomPlottable<double> Series { get; set; }
    private Axis YLeftAxis { get; set; }
    private Axis YRightAxis { get; set; }

    private MarkerPlot HighlightedMarker { get; set; }
    /// <summary>
    /// -1 means nothing is highlighted yet, so the first UpdateHighlightPoint on a non-empty series
    /// always finds a different index and refreshes.
    /// </summary>
    private int LastHighlightedIndex { get; set; }

    public string ValueSource => _variable.ValueSource;
    public FixedPointFormatSpecifiers Format => _variable.Format;
    public int Count => Series.Count;
    public CurrentTrendsVariableValue LastVariableValue { get; private set; }
    /// <summary>
    /// Item1 holds the Y value and Item2 the X (OLE date), which is the reverse of the series' own
    /// (x, y) order.
    /// </summary>
    public Tuple<double, double> LastPlotPoint { get; private set; }

    /// <summary>
    /// Throws InvalidOperationException when the wrapper or its TrendPlot is null.
    /// </summary>
    internal CurrentTrendPlotEntities(TrendPlotWrapper trendPlotWrapper, CurrentTrendVariableViewModel variable)
    {
        if (trendPlotWrapper is null)
            throw new InvalidOperationException($"{nameof(trendPlotWrapper)} is null");
        if (trendPlotWrapper.TrendPlot is null)
            throw new InvalidOperationException($"TrendPlot is null");

        _plot = trendPlotWrapper.TrendPlot;
        _variable = variable;

        // Axis indices come from the variable's Index: Index 3 asks for 6 on the left and 7 on the
        // right, so variables with different Index values get separate axes. Both axes start
        // hidden and bounded to Low..High.
        YLeftAxis = _plot.Plot.AddAxis(Edge.Left, _variable.Index * 2, _variable.EngUnit, TrendColor);
        YLeftAxis.Grid(false);
        YLeftAxis.SetBoundary(_variable.Low, _variable.High);
        YLeftAxis.IsVisible = false;

        YRightAxis = _plot.Plot.AddAxis(Edge.Right, _variable.Index * 2 + 1, _variable.EngUnit, TrendColor);
        YRightAxis.Grid(false);
        YRightAxis.SetBoundary(_variable.Low, _variable.High);
        YRightAxis.IsVisible = false;

        // GetNewSeries already adds the new series to the plot.
        Series = GetNewSeries(_variable.LineStyle);


        // The marker starts at the origin and hidden. UpdateHighlightPoint moves it and Show
        // reveals it.
        HighlightedMarker = _plot.Plot.AddPoint(0, 0);
        HighlightedMarker.Color = TrendColor;
        HighlightedMarker.MarkerLineWidth = 3;
        HighlightedMarker.MarkerSize = 10;
        HighlightedMarker.MarkerShape = MarkerShape.openCircle;
        HighlightedMarker.IsVisible = false;
        LastHighlightedIndex = -1;

        // This must run after Series and HighlightedMarker are assigned, because it writes their
        // YAxisIndex.
        UpdateYAxisEdge(_variable.AxisEdge);
    }

    /// <summary>
    /// Takes the previous instance's series object and its points, but makes new axes and a new
    /// marker on this plot.
    /// </summary>
    internal CurrentTrendPlotEntities(TrendPlotWrapper trendPlotWrapper, CurrentTrendPlotEntities previous)
    {
        if (trendPlotWrapper is null)
            throw new InvalidOperationException($"{nameof(trendPlotWrapper)} is null");
        if (trendPlotWrapper.TrendPlot is null)
            throw new InvalidOperationException($"TrendPlot is null");

        _plot = trendPlotWrapper.TrendPlot;
        _variable = previous._variable;

        YLeftAxis = _plot.Plot.AddAxis(Edge.Left, _variable.Index * 2, _variable.EngUnit, TrendColor);
        YLeftAxis.Grid(false);
        YLeftAxis.SetBoundary(_variable.Low, _variable.High);
        YLeftAxis.IsVisible = false;

        YRightAxis = _plot.Plot.AddAxis(Edge.Right, _variable.Index * 2 + 1, _variable.EngUnit, TrendColor);
        YRightAxis.Grid(false);
        YRightAxis.SetBoundary(_variable.Low, _variable.High);
        YRightAxis.IsVisible = false;

        Series = previous.Series;
        // The reused series is not created through GetNewSeries, so it has to be added to this
        // plot here.
        _plot.Plot.Add(Series);


        HighlightedMarker = _plot.Plot.AddPoint(0, 0);
        HighlightedMarker.Color = TrendColor;
        HighlightedMarker.MarkerLineWidth = 3;
        HighlightedMarker.MarkerSize = 10;
        HighlightedMarker.MarkerShape = MarkerShape.openCircle;
        HighlightedMarker.IsVisible = false;
        LastHighlightedIndex = -1;

        UpdateYAxisEdge(_variable.AxisEdge);
    }

    /// <summary>
    /// Like the two helpers below, this adds the new plottable to the plot and also returns it for
    /// the caller to keep.
    /// </summary>
    private TrendScatterPlotList AddTrendScatterList(Color color, 
        float lineWidth = 1, float markerSize = 5, string label = null, 
        MarkerShape markerShape = MarkerShape.filledCircle, LineStyle lineStyle = LineStyle.Solid)
    {
        var trend = new TrendScatterPlotList()
        {
            Color = color,
            LineWidth = lineWidth,
            MarkerSize = markerSize,
            Label = label,
            MarkerShape = markerShape,
            LineStyle = lineStyle,
        };

        _plot.Plot.Add(trend);
        return trend;
    }

    /// <summary>
    /// Used for the step style: it draws no markers, and StepDisplay draws flat steps between
    /// samples.
    /// </summary>
    private TrendScatterPlot AddTrendScatter(Color color, float lineWidth = 1, string label = null)
    {
        var trend = new TrendScatterPlot(null, null)
        {
            Color = color,
            LineWidth = lineWidth,
            MarkerSize = 0,
            Label = label,
            StepDisplay = true
        };

        _plot.Plot.Add(trend);
        return trend;
    }

    /// <summary>
    /// A filled shape whose outline has the same colour as the fill. Unlike the other styles, it
    /// has no label.
    /// </summary>
    private TrendPolygon AddTrendPolygon(Color color, float lineWidth = 0)
    {
        var trend = new TrendPolygon()
        {
            Fill = true,
            FillColor = color,
            LineWidth = lineWidth,
            LineColor = color
        };

        _plot.Plot.Add(trend);
        return trend;
    }


    private ICustomPlottable<double> GetNewSeries(TrendLineStyle lineStyle)
    {
        // Solid and any style not listed give the same solid line with filled-circle markers. Dot
        // differs from Solid only in its line pattern.
        return lineStyle switch
        {
            TrendLineStyle.Solid    => AddTrendScatterList(TrendColor, 1, 5, _variable.ValueSource, MarkerShape.filledCircle, LineStyle.Solid),
            TrendLineStyle.Step     => AddTrendScatter(TrendColor, 1, _variable.ValueSource),
            TrendLineStyle.Fill     => AddTrendPolygon(TrendColor, 1),
            TrendLineStyle.Dot      => AddTrendScatterList(TrendColor, 1, 5, _variable.ValueSource, MarkerShape.filledCircle, LineStyle.Dot),
            _ => AddTrendScatterList(TrendColor, 1, 5, _variable.ValueSource, MarkerShape.filledCircle, LineStyle.Solid)
        };
    }

    private void UpdateYAxisEdge(Edge axisEdge)
    {
        // Any edge other than Right falls back to the left axis.
        switch (axisEdge)
        {
            case Edge.Left:
                Series.YAxisIndex = YLeftAxis.AxisIndex;
                HighlightedMarker.YAxisIndex = YLeftAxis.AxisIndex;
                break;
            case Edge.Right:
                Series.YAxisIndex = YRightAxis.AxisIndex;
                HighlightedMarker.YAxisIndex = YRightAxis.AxisIndex;
                break;
            default:
                Series.YAxisIndex = YLeftAxis.AxisIndex;
                HighlightedMarker.YAxisIndex = YLeftAxis.AxisIndex;
                break;
        }
    }

    public void AddValue(CurrentTrendsVariableValue variableValue)
    {
        // A NaN reading is dropped and LastPlotPoint is left unchanged.
        var value = variableValue.ToDouble();
        if (double.IsNaN(value))
            return;
        // When the new value matches the last plotted value, the last point is replaced by the new
        // one, so a run of equal readings keeps only its newest point. For example, 5 at t1
        // followed by 5 at t2 leaves a single point at t2.
        if (LastPlotPoint != null && DoubleUtil.AreClose(LastPlotPoint.Item1, value))
        {
            Series.RemoveAt(Series.Count - 1);
        }
        // Timestamp is taken as DateTime ticks. ToOADate turns it into fractional days, which is
        // the X unit that FromOADate reads back in UpdateHighlightPoint.
        var x = new DateTime(variableValue.Timestamp).ToOADate();
        Series.Add(x, value);
        LastVariableValue = variableValue;
        LastPlotPoint = new Tuple<double, double>(value, x);
    }
    /// <summary>
    /// Unlike AddValue, a batch does not merge repeated values.
    /// </summary>
    public void AddValues(IEnumerable<CurrentTrendsVariableValue> variableValues)
    {
        // The sequence is enumerated here to size the lists, and again by the loop and by Last.
        int count = Enumerable.Count(variableValues);
        if (count == 0)
            return;
        var xs = new List<double>(count);
        var ys = new List<double>(count);
        foreach (var variableValue in variableValues)
        {
            var value = variableValue.ToDouble();
            if (double.IsNaN(value))
                continue;

            var x = new DateTime(variableValue.Timestamp).ToOADate();

            ys.Add(value);
            xs.Add(x);
        }
        // LastVariableValue becomes the last input even if it was NaN, while LastPlotPoint moves
        // only when at least one value was plotted.
        LastVariableValue = variableValues.Last();
        if (ys.Count > 0)
        {
            var xsArray = xs.ToArray();
            var ysArray = ys.ToArray();
            Series.AddRange(xsArray, ysArray);
            LastPlotPoint = new Tuple<double, double>(ysArray[^1], xsArray[^1]);
        }
    }

    /// <summary>
    /// Does nothing when the series is empty.
    /// </summary>
    public void UpdateHighlightPoint()
    {
        if (Series.Count > 0)
        {
            var axis = GetYAxis();
            // Gives the mouse position in the units of X axis 0 and of the active Y axis.
            var (mouseCoordinateX, mouseCoordinateY) = _plot.GetMouseCoordinates(0, axis.AxisIndex);
            // This is the ratio of the pixel scales. For example, 50 px per X unit and 2 px per Y
            // unit give 25.
            var xyRatio = _plot.Plot.XAxis.Dims.PxPerUnit / axis.Dims.PxPerUnit;
            var (locationX, pointIndex) = GetPointNearestX(mouseCoordinateX, mouseCoordinateY, xyRatio);
            HighlightedMarker.X = locationX;
            HighlightedMarker.Y = Series[pointIndex].Item2;
            // render if the highlighted point chanaged
            if (LastHighlightedIndex != pointIndex)
            {
                LastHighlightedIndex = pointIndex;
                _plot.Refresh();
            }
            // Formats the value with the variable's Format in invariant culture, so 12.3456 with
            // F2 becomes "12.35".
            _variable.CursorValue = Series[pointIndex].Item2.ToString(_variable.Format.ToString(), CultureInfo.InvariantCulture);
            // locationX is the X of the chosen sample, so CursorTime is the sample's time and not
            // the mouse's time.
            _variable.CursorTime = DateTime.FromOADate(locationX);

        }
    }

    /// <summary>
    /// Distance uses only the horizontal offset. Scaling every candidate by the same xyRatio
    /// squared does not change which one wins, so the result is the point whose X is nearest the
    /// mouse.
    /// </summary>
    private (double x, int index) GetPointNearestX(double x, double y, double xyRatio = 1)
    {
        double xyRatioSquared = xyRatio * xyRatio;

        double pointDistanceSquared(double x1)
        {
            return ((x1 - x) * (x1 - x)) * xyRatioSquared;
        }

        double closestDistanceSquared = double.PositiveInfinity;
        // If every X is NaN the index stays 0. On a tie the strict comparison keeps the earlier
        // index.
        int closestIndex = 0;

        for (int i = 0; i < Series.Count; i++)
        {

            if (double.IsNaN(Series[i].Item1))
                continue;

            double distanceSquared = pointDistanceSquared(Series[i].Item1);
            if (distanceSquared < closestDistanceSquared)
            {
                closestIndex = i;
                closestDistanceSquared = distanceSquared;
            }
        }

        return (Series[closestIndex].Item1, closestIndex);
    }

    /// <summary>
    /// Removes the marker, the series and both axes from the plot. The series keeps its points, so
    /// the second constructor can reuse it.
    /// </summary>
    public void Detach()
    {
        _plot.Plot.Remove(HighlightedMarker);
        _plot.Plot.Remove(Series);
        _plot.Plot.RemoveAxis(YLeftAxis);
        _plot.Plot.RemoveAxis(YRightAxis);
    }

    //toggle plot visibility
    internal void Show()
    {
        // Only the axis chosen by GetYAxis is shown, and the other one stays hidden.
        var yAxis = GetYAxis();
        yAxis.IsVisible = true;
        Series.IsVisible = true;
        HighlightedMarker.IsVisible = true;
    }
    internal void Hide()
    {
        HighlightedMarker.IsVisible = false;
        Series.IsVisible = false;
        var yAxis = GetYAxis();
        yAxis.IsVisible = false;
    }

    /// <summary>
    /// The axes, series and marker got their colour only when they were created, so a colour change
    /// in the view model has to be pushed through here.
    /// </summary>
    internal void UpdateColor()
    {
        YLeftAxis.Color(TrendColor);
        YRightAxis.Color(TrendColor);
        Series.Color = TrendColor;
        HighlightedMarker.Color = TrendColor;
    }

    internal void ShowLeftAxis()
    {
        // Acts only when the view model allows the left axis and the series is not already on it.
        // It then hides the right axis and moves the series and marker to the left.
        if (_variable.IsVisibleLeftAxis && Series.YAxisIndex != YLeftAxis.AxisIndex)
        {
            YRightAxis.IsVisible = false;
            YLeftAxis.IsVisible = true;
            Series.YAxisIndex = YLeftAxis.AxisIndex;
            HighlightedMarker.YAxisIndex = YLeftAxis.AxisIndex;
        }
    }
    internal void ShowRightAxis()
    {
        // Mirrors ShowLeftAxis for the right side.
        if (_variable.IsVisibleRightAxis && Series.YAxisIndex != YRightAxis.AxisIndex)
        {
            YLeftAxis.IsVisible = false;
            YRightAxis.IsVisible = true;
            Series.YAxisIndex = YRightAxis.AxisIndex;
            HighlightedMarker.YAxisIndex = YRightAxis.AxisIndex;
        }
    }

    /// <summary>
    /// Rebuilds the series in the view model's current line style and keeps its points. It copies
    /// the Xs and Ys, removes the old plottable, creates and binds the new one, then restores the
    /// data. LastHighlightedIndex is reset so that the next hover redraws the plot.
    /// </summary>
    internal void SetLineStyle(TrendLineStyle lineStyle)
    {
        var xs = Series.GetXs();
        var ys = Series.GetYs();
        _plot.Plot.Remove(Series);
        LastHighlightedIndex = -1;
        Series = GetNewSeries(_variable.LineStyle);
        // This must follow the reassignment of Series, or the new series would stay on its default
        // axis.
        UpdateYAxisEdge(_variable.AxisEdge);
        Series.AddRange(xs, ys);
        _variable.IsDisplayedOnPlotApply();
    }

    /// <summary>
    /// Applies the view model's current Low and High as the limits of both axes.
    /// </summary>
    internal void UpdateBoundary()
    {
        YLeftAxis?.SetBoundary(_variable.Low, _variable.High);
        YRightAxis?.SetBoundary(_variable.Low, _variable.High);
    }

    /// <summary>
    /// The left axis is active whenever IsVisibleLeftAxis is set, otherwise the right one.
    /// </summary>
    public Axis GetYAxis()
    {
        return _variable.IsVisibleLeftAxis ? YLeftAxis : YRightAxis;
    }

    /// <summary>
    /// Gives both axes the same range, so switching sides keeps the scale.
    /// </summary>
    public void SetYAxis(double? min, double? max)
    {
        YLeftAxis?.Dims.SetAxis(min, max);
        YRightAxis?.Dims.SetAxis(min, max);
    }
    public void PlotRefresh()
    {
        _plot.Refresh();
    }

    /// <summary>
    /// Clears the points and LastPlotPoint, so the next AddValue cannot merge with a point from
    /// before the reset, then redraws. LastVariableValue is kept.
    /// </summary>
    public void Reset()
    {
        Series.Clear();
        LastPlotPoint = null;
        PlotRefresh();
    }
}
