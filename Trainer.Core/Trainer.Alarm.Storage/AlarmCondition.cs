namespace Trainer.Alarm.Storage
{
    /// <summary>
    /// Условие срабатывания сообщения: граница, норма или событие.
    /// </summary>
    public enum AlarmCondition
    {
        NORMAL,
        HH,
        HI,
        LO,
        LL,
        Event
    }
}
