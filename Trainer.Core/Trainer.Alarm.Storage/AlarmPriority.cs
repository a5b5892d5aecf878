namespace Trainer.Alarm.Storage
{
    /// <summary>
    /// Приоритет сообщения: чем меньше значение, тем важнее сообщение.
    /// </summary>
    public enum AlarmPriority
    {
        Critical,
        High,
        MediumPriority,
        Low,
        Emergency,
        Diagnostic
    }
}
