namespace WelraDor.Common.FormattingValue
{
    /// <summary>
    /// Формат числа с фиксированной точкой: число знаков после запятой.
    /// </summary>
    public enum FixedPointFormatSpecifiers
    {
        F0,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6
    }
}
