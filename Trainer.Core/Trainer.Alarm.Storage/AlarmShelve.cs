namespace Trainer.Alarm.Storage
{
    /// <summary>
    /// Сообщение отложено оператором или нет.
    /// </summary>
    public enum AlarmShelve
    {
        Unshelved,
        Shelved
    }
}
