using Trainer.Model.Valves;

namespace Trainer.Faceplates.MessageInfo.Interfaces
{
    /// <summary>
    /// Текущая команда устройству, по которой формируется сообщение о команде.
    /// </summary>
    public interface ICommandStateMessage
    {
        string Name { get; }
        string Description { get; }
        ValveCommands CurrentCommand { get; }
    }
}
