using System.Runtime.Serialization;

namespace Trainer.Model;

/// <summary>
/// Разделитель дробной части чисел.
/// </summary>
[System.Serializable]
public enum NumberDecimalSeparators
{
    /// <summary>
    /// Точка.
    /// </summary>
    [EnumMember]
    Dot,
    /// <summary>
    /// Запятая.
    /// </summary>
    [EnumMember]
    Comma,
}
