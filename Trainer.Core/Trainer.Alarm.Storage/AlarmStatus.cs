namespace Trainer.Alarm.Storage
{
    /// <summary>
    /// Сообщение активно (условие держится) или ушло.
    /// </summary>
    public enum AlarmStatus
    {
        Active,
        Inactive
    }
}
