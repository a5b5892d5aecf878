// Stand-in for ScottPlot 4.1 ScottPlot.WpfPlot (ScottPlot.WPF package, not served here): a plain WPF element that
// draws its Plot (the visible plottables, the bottom axis and the visible vertical axes with tick labels) in Refresh(),
// pans with a left drag, zooms with a right drag or the mouse wheel, and maps the mouse position to axis units.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ScottPlot.Renderable;

namespace ScottPlot
{
    public class WpfPlot : FrameworkElement
    {
        private const double AxisWidth = 55;
        private const int TickCount = 5;

        private Rect _dataRect;
        private Point? _dragStart;
        private bool _dragged;

        public Plot Plot { get; } = new Plot();
        public Control.Configuration Configuration { get; } = new Control.Configuration();

        public event RoutedEventHandler RightClicked;
        public event RoutedEventHandler AxesChanged;

        public void Refresh()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Refresh));
                return;
            }
            InvalidateVisual();
        }

        /// <summary>
        /// Действие правой кнопки по умолчанию (в ScottPlot — копирование картинки); его единственный пользователь,
        /// текущие тренды, от него отписывается, поэтому замена ничего не подписывает и ничего не делает.
        /// </summary>
        public void DefaultRightClickEvent(object sender, EventArgs e)
        {
        }

        public (double x, double y) GetMouseCoordinates(int xAxisIndex = 0, int yAxisIndex = 0)
        {
            var position = Mouse.GetPosition(this);
            var x = Plot.GetAxis(true, xAxisIndex).Dims;
            var y = Plot.GetAxis(false, yAxisIndex).Dims;
            return (x.Min + (position.X - _dataRect.Left) / x.PxPerUnit,
                    y.Min + (_dataRect.Bottom - position.Y) / y.PxPerUnit);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var size = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Brushes.White, null, size);

            var axes = Plot.GetAxes();
            var left = axes.Where(a => a.IsVisible && a.Edge == Edge.Left).ToArray();
            var right = axes.Where(a => a.IsVisible && a.Edge == Edge.Right).ToArray();
            var top = string.IsNullOrEmpty(Plot.TitleText) ? 20 : 40;
            _dataRect = new Rect(new Point(10 + left.Length * AxisWidth, top),
                new Point(Math.Max(11 + left.Length * AxisWidth, ActualWidth - 10 - right.Length * AxisWidth), Math.Max(top + 1, ActualHeight - 25)));
            foreach (var axis in axes)
            {
                axis.Dims.DataSizePx = axis.IsHorizontal ? _dataRect.Width : _dataRect.Height;
            }

            if (!string.IsNullOrEmpty(Plot.TitleText))
            {
                dc.DrawText(Text(Plot.TitleText, Brushes.Black), new Point(_dataRect.Left, 5));
            }
            DrawXAxis(dc, Plot.XAxis);
            for (var i = 0; i < left.Length; i++)
            {
                DrawYAxis(dc, left[i], _dataRect.Left - i * AxisWidth, -1);
            }
            for (var i = 0; i < right.Length; i++)
            {
                DrawYAxis(dc, right[i], _dataRect.Right + i * AxisWidth, 1);
            }

            dc.PushClip(new RectangleGeometry(_dataRect));
            foreach (var plottable in Plot.GetPlottables().Where(p => p.IsVisible))
            {
                // Every plottable is drawn against horizontal axis 0 here, while ScottPlot places
                // each plottable on its own XAxisIndex as well as its YAxisIndex. A YAxisIndex
                // with no matching axis falls back to the main Y axis through GetAxis.
                var dims = new PlotDimensions(Plot.GetAxis(true, 0).Dims, Plot.GetAxis(false, plottable.YAxisIndex).Dims,
                    _dataRect.Left, _dataRect.Top, _dataRect.Width, _dataRect.Height);
                plottable.Render(dims, dc);
            }
            dc.Pop();
            dc.DrawRectangle(null, new Pen(Brushes.Black, 1), _dataRect);
        }

        private void DrawXAxis(DrawingContext dc, Axis axis)
        {
            var gridPen = new Pen(Brushes.LightGray, 1);
            // Ticks here, on this axis and in DrawYAxis alike, are TickCount + 1 evenly spaced,
            // unrounded values from Min to Max. A range of 0 to 7 reads 0, 1.4, 2.8, 4.2, 5.6 and
            // 7, whereas ScottPlot picks rounded tick positions spaced by label size.
            for (var i = 0; i <= TickCount; i++)
            {
                var value = axis.Dims.Min + axis.Dims.Span * i / TickCount;
                var x = _dataRect.Left + _dataRect.Width * i / TickCount;
                if (axis.GridVisible)
                {
                    dc.DrawLine(gridPen, new Point(x, _dataRect.Top), new Point(x, _dataRect.Bottom));
                }
                var text = Text(axis.FormatTick(value), Brushes.Black);
                dc.DrawText(text, new Point(x - text.Width / 2, _dataRect.Bottom + 4));
            }
        }

        private void DrawYAxis(DrawingContext dc, Axis axis, double x, int side)
        {
            var brush = new SolidColorBrush(Color.FromArgb(axis.AxisColor.A, axis.AxisColor.R, axis.AxisColor.G, axis.AxisColor.B));
            dc.DrawLine(new Pen(brush, 1), new Point(x, _dataRect.Top), new Point(x, _dataRect.Bottom));
            for (var i = 0; i <= TickCount; i++)
            {
                var value = axis.Dims.Min + axis.Dims.Span * i / TickCount;
                var y = _dataRect.Bottom - _dataRect.Height * i / TickCount;
                if (axis.GridVisible)
                {
                    dc.DrawLine(new Pen(Brushes.LightGray, 1), new Point(_dataRect.Left, y), new Point(_dataRect.Right, y));
                }
                var text = Text(axis.FormatTick(value), brush);
                dc.DrawLine(new Pen(brush, 1), new Point(x, y), new Point(x + 4 * side, y));
                dc.DrawText(text, new Point(side < 0 ? x - text.Width - 5 : x + 5, y - text.Height / 2));
            }
            if (!string.IsNullOrEmpty(axis.Title))
            {
                var title = Text(axis.Title, brush);
                dc.DrawText(title, new Point(side < 0 ? x - title.Width : x, _dataRect.Top - title.Height - 2));
            }
        }

        private FormattedText Text(string text, Brush brush) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left and right buttons start a drag here. ScottPlot also uses the middle
            // button, a click to fit the axes to the data and a drag to zoom into a region, which
            // this element ignores.
            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
            {
                _dragStart = e.GetPosition(this);
                _dragged = false;
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart is not { } start)
            {
                return;
            }
            var position = e.GetPosition(this);
            var dx = position.X - start.X;
            var dy = position.Y - start.Y;
            if (e.LeftButton == MouseButtonState.Pressed && Configuration.LeftClickDragPan)
            {
                ForEachAxis((dims, horizontal) => dims.Pan(horizontal ? -dx / dims.PxPerUnit : dy / dims.PxPerUnit));
            }
            else if (e.RightButton == MouseButtonState.Pressed && Configuration.RightClickDragZoom)
            {
                ForEachAxis((dims, horizontal) => dims.Zoom(Math.Pow(10, (horizontal ? dx : -dy) / 250)));
            }
            else
            {
                return;
            }
            _dragStart = position;
            _dragged = true;
            AxesChanged?.Invoke(this, new RoutedEventArgs());
            Refresh();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragStart == null)
            {
                return;
            }
            ReleaseMouseCapture();
            _dragStart = null;
            if (e.ChangedButton == MouseButton.Right && !_dragged)
            {
                RightClicked?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Configuration.ScrollWheelZoom)
            {
                return;
            }
            var position = e.GetPosition(this);
            var frac = e.Delta > 0 ? 1.15 : 1 / 1.15;
            ForEachAxis((dims, horizontal) => dims.Zoom(frac, horizontal
                ? dims.Min + (position.X - _dataRect.Left) / dims.PxPerUnit
                : dims.Min + (_dataRect.Bottom - position.Y) / dims.PxPerUnit));
            AxesChanged?.Invoke(this, new RoutedEventArgs());
            Refresh();
        }

        private void ForEachAxis(Action<AxisDimensions, bool> action)
        {
            foreach (var axis in Plot.GetAxes().Where(a => a.IsVisible))
            {
                action(axis.Dims, axis.IsHorizontal);
            }
        }
    }
}
