namespace Trainer.Model.Valves
{
    /// <summary>
    /// Состояние клапана; числовое значение - код состояния (STT) в модели процесса.
    /// </summary>
    public enum ValveStates
    {
        /// <summary>
        /// These numbers are the stored state codes; members must keep them.
        /// </summary>
        Closed = 0,
        Opened = 1,
        Intermediate = 2,
        Opening = 3,
        Closing = 4
    }
}
