using Trainer.Model;

namespace Trainer.Faceplates.MessageInfo.Interfaces
{
    /// <summary>
    /// Состояние переключателя, по которому формируется сообщение о переключении.
    /// </summary>
    public interface ISwitchStateMessage
    {
        string Name { get; }
        string Description { get; }
        SwitchState ItemSwitchState { get; }
    }
}
