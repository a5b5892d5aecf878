namespace Trainer.Model.Valves
{
    /// <summary>
    /// Команда устройству (клапану, насосу): открыть (пуск), закрыть (стоп), остановить или без команды.
    /// </summary>
    public enum ValveCommands
    {
        /// <summary>
        /// NoCommand is first, so it is the default zero value.
        /// </summary>
        NoCommand,
        Open,
        Close,
        Stop
    }
}
