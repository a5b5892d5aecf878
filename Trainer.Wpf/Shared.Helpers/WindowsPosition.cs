using System.Windows;
using System.Windows.Media;

namespace Shared.Helpers
{
    /// <summary>
    /// Размещение окон на экране.
    /// </summary>
    public static class WindowsPosition
    {
        /// <summary>
        /// Ставит окно у курсора мыши, не выходя за рабочую область его монитора.
        /// </summary>
        public static void MoveToMouseCursor(Window window)
        {
            var cursor = System.Windows.Forms.Cursor.Position;
            var area = System.Windows.Forms.Screen.FromPoint(cursor).WorkingArea;
            Matrix toDevice = PresentationSource.FromVisual(window)?.CompositionTarget.TransformToDevice ?? Matrix.Identity;
            double width = window.ActualWidth * toDevice.M11;
            double height = window.ActualHeight * toDevice.M22;
            double left = System.Math.Max(area.Left, System.Math.Min(cursor.X, area.Right - width));
            double top = System.Math.Max(area.Top, System.Math.Min(cursor.Y, area.Bottom - height));
            window.Left = left / toDevice.M11;
            window.Top = top / toDevice.M22;
        }
    }
}
