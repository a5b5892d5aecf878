/*
 * Stores a trend series as two parallel lists, X and Y, guarded by one lock, so that writers and
 * the render code always see matched pairs. Subclasses supply the colour and Render. GetPixels,
 * ToGeometry and DrawLine turn the stored points into pixel coordinates, a WPF polyline and
 * optional circle markers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ScottPlot;
using WelraDor.Common.TrendPlots.Interfaces;

namespace WelraDor.Common.TrendPlots.Plottables
{
    /// <summary>
    /// Общая часть серий тренда: точки (X — время OLE, Y — значение) и их отрисовка линией.
    /// Точки добавляются из потока чтения, рисуются в потоке окна, поэтому доступ к ним под блокировкой.
    /// </summary>
    public abstract class TrendPlottable : ICustomPlottable<double>
    {
        /// <summary>
        /// This list doubles as the lock object for both lists. Every access to either list goes
        /// through lock(_xs), so that X and Y indexes stay paired.
        /// </summary>
        private readonly List<double> _xs = new List<double>();
        private readonly List<double> _ys = new List<double>();

        public bool IsVisible { get; set; } = true;
        public int YAxisIndex { get; set; }
        public abstract System.Drawing.Color Color { get; set; }
        public float LineWidth { get; set; } = 1;

        public int Count
        {
            get { lock (_xs) { return _xs.Count; } }
        }

        public Tuple<double, double> this[int index]
        {
            get { lock (_xs) { return Tuple.Create(_xs[index], _ys[index]); } }
        }

        public void Add(double x, double y)
        {
            lock (_xs)
            {
                _xs.Add(x);
                _ys.Add(y);
            }
        }

        public void AddRange(double[] xs, double[] ys)
        {
            lock (_xs)
            {
                // Both arrays are appended in one locked step, so a reader never sees one without
                // the other.
                _xs.AddRange(xs);
                _ys.AddRange(ys);
            }
        }

        public void RemoveAt(int index)
        {
            lock (_xs)
            {
                _xs.RemoveAt(index);
                _ys.RemoveAt(index);
            }
        }

        public void Clear()
        {
            lock (_xs)
            {
                _xs.Clear();
                _ys.Clear();
            }
        }

        public double[] GetXs()
        {
            // Returns a copy, so that pixel conversion can iterate over it without holding the
            // lock.
            lock (_xs) { return _xs.ToArray(); }
        }

        public double[] GetYs()
        {
            lock (_xs) { return _ys.ToArray(); }
        }

        public abstract void Render(PlotDimensions dims, DrawingContext dc);

        /// <summary>
        /// Точки в пикселях, попадающие в видимый диапазон времени (с соседними, чтобы линия доходила до края);
        /// при step каждая точка держит значение до следующей.
        /// </summary>
        protected List<Point> GetPixels(PlotDimensions dims, bool step)
        {
            var xs = GetXs();
            var ys = GetYs();
            // These are the left and right pixel edges of the data area.
            var left = dims.DataOffsetX;
            var right = dims.DataOffsetX + dims.DataWidth;
            var pixels = new List<Point>();
            for (var i = 0; i < xs.Length; i++)
            {
                var x = dims.GetPixelX(xs[i]);
                // An off-screen point is skipped only when its neighbour on the same side is also
                // off-screen, so the last point outside each edge is kept and the line reaches
                // that edge. Example: with left at 50, points at pixels 10, 40 and 80 keep 40 and
                // 80.
                if ((x < left && i + 1 < xs.Length && dims.GetPixelX(xs[i + 1]) < left) ||
                    (x > right && i > 0 && dims.GetPixelX(xs[i - 1]) > right))
                {
                    continue;
                }
                var y = dims.GetPixelY(ys[i]);
                if (step && pixels.Count > 0)
                {
                    // In step mode a corner at the new X with the previous Y is added first, so
                    // the line runs flat and then vertical. Example: points (0,5) and (10,8)
                    // become (0,5), (10,5), (10,8).
                    pixels.Add(new Point(x, pixels[pixels.Count - 1].Y));
                }
                pixels.Add(new Point(x, y));
            }
            return pixels;
        }

        protected static Brush ToBrush(System.Drawing.Color color)
        {
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        protected static StreamGeometry ToGeometry(List<Point> pixels, bool closed)
        {
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // The pixel list must not be empty; DrawLine returns early when it is. The closed
                // flag controls both filling and closing the figure.
                context.BeginFigure(pixels[0], closed, closed);
                // With a single point, the range is empty, and the figure holds just its start
                // point.
                context.PolyLineTo(pixels.GetRange(1, pixels.Count - 1), true, false);
            }
            return geometry;
        }

        /// <summary>Рисует линию по точкам и маркеры размером markerSize (0 — без маркеров).</summary>
        protected void DrawLine(DrawingContext dc, List<Point> pixels, DashStyle dashStyle, float markerSize, bool openMarkers)
        {
            if (pixels.Count == 0)
            {
                return;
            }
            var brush = ToBrush(Color);
            var pen = new Pen(brush, LineWidth) { DashStyle = dashStyle };
            dc.DrawGeometry(null, pen, ToGeometry(pixels, false));
            if (markerSize > 0)
            {
                foreach (var pixel in pixels)
                {
                    // Open markers are outlined with the line pen and not filled; otherwise they
                    // are filled with the brush and have no outline. The radius is half of
                    // markerSize.
                    dc.DrawEllipse(openMarkers ? null : brush, openMarkers ? pen : null, pixel, markerSize / 2, markerSize / 2);
                }
            }
        }
    }
}
