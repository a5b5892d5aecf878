namespace WelraDor.Common.TrendPlots.Interfaces
{
    /// <summary>
    /// Задание диапазона вертикальной оси тренда (null — граница не меняется).
    /// </summary>
    public interface ISetYAxisScale
    {
        void SetYAxis(double? min, double? max);
    }
}
