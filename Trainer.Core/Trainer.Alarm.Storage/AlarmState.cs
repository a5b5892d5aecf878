namespace Trainer.Alarm.Storage
{
    /// <summary>
    /// Квитирование сообщения.
    /// </summary>
    public enum AlarmState
    {
        Unacknowledged,
        Acknowledged
    }
}
