/*
 * Changes the title-bar buttons of a WPF window through the Win32 window style, and finds the
 * visible application window under the mouse cursor.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Shared.Helpers
{
    /// <summary>
    /// Вспомогательные действия с окнами.
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// GWL_STYLE is the Win32 index of the window style; the two flags are its maximize and
        /// minimize button bits.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int index, int value);

        /// <summary>
        /// Убирает кнопки «Свернуть» и «Развернуть» из заголовка окна (вызывать после SourceInitialized).
        /// </summary>
        public static void HideMinimizeAndMaximizeButtons(Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            // Reads the current style, clears both button bits and writes it back, so all other
            // style bits stay unchanged.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }

        /// <summary>
        /// Видимое окно приложения под курсором мыши, подчинённые окна (фейсплейты) раньше своих владельцев;
        /// иначе главное окно.
        /// </summary>
        public static Window GetWindowFromMousePosition()
        {
            var cursor = System.Windows.Forms.Cursor.Position;
            // Deeper-owned windows come first: main window depth 0, a faceplate owned by it depth
            // 1, and a window owned by that faceplate depth 2. PointFromScreen turns the cursor's
            // screen pixels into each window's own coordinates.
            return Application.Current.Windows.OfType<Window>()
                .Where(w => w.IsVisible)
                .OrderByDescending(OwnerDepth)
                .FirstOrDefault(w => IsUnderPoint(w, w.PointFromScreen(new Point(cursor.X, cursor.Y))))
                ?? Application.Current.MainWindow;
        }

        private static int OwnerDepth(Window window) => window.Owner == null ? 0 : OwnerDepth(window.Owner) + 1;

        /// <summary>
        /// The right and bottom edges are excluded, so a point at ActualWidth lies outside the
        /// window.
        /// </summary>
        private static bool IsUnderPoint(Window window, Point point) =>
            point.X >= 0 && point.Y >= 0 && point.X < window.ActualWidth && point.Y < window.ActualHeight;
    }
}
