namespace Trainer.Alarm.GroupState
{
    /// <summary>
    /// Индикаторы группового сигнализатора: авария и предупреждение.
    /// </summary>
    public enum ProcessIndicators
    {
        Alarm,
        Warning
    }
}
