namespace Shared.TimePicker
{
    /// <summary>
    /// Формат показываемого времени.
    /// </summary>
    public enum TimePickerFormats
    {
        /// <summary>
        /// Только время (ЧЧ:ММ:СС).
        /// </summary>
        TimeOnly,
    }
}
