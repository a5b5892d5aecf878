using System.Runtime.Serialization;

namespace Trainer.Model;

/// <summary>
/// Состояние.
/// </summary>
[System.Serializable]
public enum State
{
    /// <summary>
    /// Неизвестно.
    /// </summary>
    [EnumMember]
    Unknown,

    /// <summary>
    /// Нормально.
    /// </summary>
    [EnumMember]
    Normal,

    /// <summary>
    /// Высокая.
    /// </summary>
    [EnumMember]
    Hi,

    /// <summary>
    /// Высокий предел.
    /// </summary>
    [EnumMember]
    HiHi,

    /// <summary>
    /// Низкая.
    /// </summary>
    [EnumMember]
    Lo,

    /// <summary>
    /// Низкий предел.
    /// </summary>
    [EnumMember]
    LoLo,

    /// <summary>
    /// Недостоверен.
    /// </summary>
    [EnumMember]
    Invalid,

    /// <summary>
    /// Авария.
    /// </summary>
    [EnumMember]
    Failure,
}
