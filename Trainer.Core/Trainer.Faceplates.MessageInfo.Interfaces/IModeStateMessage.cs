namespace Trainer.Faceplates.MessageInfo.Interfaces
{
    /// <summary>
    /// Состояние режима управления, по которому формируется сообщение о смене режима.
    /// </summary>
    public interface IModeStateMessage
    {
        string Name { get; }
        string Description { get; }
        bool IsManModeSelected { get; }
        bool IsAutoModeSelected { get; }
        bool IsCasModeSelected { get; }
        bool IsRemoteModeSelected { get; }
        bool IsLocalModeSelected { get; }
        bool IsDetachModeSelected { get; }
    }
}
