/*
 * Builds a closed seven-point arrow outline for a multi-binding from width, height, body fraction,
 * tip angle and direction. The shape is laid out once along an axis u that points at the tip, then
 * Map rotates or mirrors each point into the requested direction.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Microsoft.Expression.Media;

namespace Trainer.Model.Item.Views
{
    /// <summary>
    /// Контур блочной стрелки по ширине, высоте, доле толщины тела (BodySize), углу наконечника (HeadAngle, градусы)
    /// и направлению (Orientation).
    /// </summary>
    public sealed class BlockArrowGeometryConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 5 || values[0] is not double width || values[1] is not double height
                || values[2] is not double bodySize || values[3] is not double headAngle || values[4] is not ArrowOrientation orientation)
            {
                // Any missing or wrongly typed input, such as a binding that has no value yet,
                // draws nothing instead of throwing.
                return Geometry.Empty;
            }
            bool vertical = orientation == ArrowOrientation.Up || orientation == ArrowOrientation.Down;
            double length = vertical ? height : width;
            double thickness = vertical ? width : height;
            // Head length comes from half the tip angle, converted from degrees to radians by
            // π/360. For width 100, height 40, angle 90 and Right, thickness is 40 and head = 20 /
            // tan 45° = 20. Min caps the head at the arrow length, for example when the angle is
            // 0.
            double head = Math.Min(length, thickness / 2 / Math.Tan(headAngle * Math.PI / 360));
            double body = thickness * bodySize;
            // Continuing the example, bodySize 0.5 gives body 20 and top 10, so the points run
            // (0,10) (80,10) (80,0) (100,20) (80,40) (80,30) (0,30).
            double top = (thickness - body) / 2;
            // Точки вдоль оси стрелки (u) и поперёк (v) для стрелки, направленной по u.
            (double u, double v)[] points =
            {
                (0, top), (length - head, top), (length - head, 0), (length, thickness / 2),
                (length - head, thickness), (length - head, top + body), (0, top + body),
            };
            // Left mirrors along u and Down swaps the axes. Every other value, Up included, swaps
            // and mirrors, so the tip lands at y = 0.
            Point Map((double u, double v) p) => orientation switch
            {
                ArrowOrientation.Right => new Point(p.u, p.v),
                ArrowOrientation.Left => new Point(length - p.u, p.v),
                ArrowOrientation.Down => new Point(p.v, p.u),
                _ => new Point(p.v, length - p.u),
            };
            // The last argument closes the figure back to the first point, and each segment is
            // stroked.
            var figure = new PathFigure(Map(points[0]), points.Skip(1).Select(p => (PathSegment)new LineSegment(Map(p), true)), true);
            return new PathGeometry(new[] { figure });
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
