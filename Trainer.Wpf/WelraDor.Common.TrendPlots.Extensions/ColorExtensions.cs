namespace WelraDor.Common.TrendPlots.Extensions
{
    /// <summary>
    /// Перевод цвета WPF в цвет System.Drawing, которым рисует график.
    /// </summary>
    public static class ColorExtensions
    {
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
