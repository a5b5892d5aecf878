namespace Trainer.Model.Valves
{
    /// <summary>
    /// Вид действия оператора на фейсплейте, по которому формируется сообщение.
    /// </summary>
    public enum ControlCommandTypes
    {
        /// <summary>
        /// Values follow declaration order, so reordering members renumbers them.
        /// </summary>
        ModeChange,
        CommandChange,
        OpenCommand,
        CloseCommand,
        StopCommand
    }
}
