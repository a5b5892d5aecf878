using System.Runtime.Serialization;

namespace Trainer.Model;

/// <summary>
/// Состояние переключения тумблера.
/// </summary>
[System.Serializable]
public enum SwitchChangeState
{
    /// <summary>
    /// Без изменений.
    /// </summary>
    [EnumMember]
    None,

    /// <summary>
    /// Выключен.
    /// </summary>
    [EnumMember]
    Off,

    /// <summary>
    /// Включен.
    /// </summary>
    [EnumMember]
    On
}
