namespace WelraDor.Common.TrendPlots
{
    /// <summary>
    /// Вид линии тренда: линия, ступени, заливка под кривой, точки.
    /// </summary>
    public enum TrendLineStyle
    {
        Solid,
        Step,
        Fill,
        Dot
    }
}
