using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Trainer.Model;

/// <summary>
/// Цвета по умолчанию.
/// </summary>
public static class DefaultColors
{
    /// <summary>
    /// Цвет "Нормальный режим".
    /// </summary>
    public static readonly Color NormalColor = Colors.LightGreen;

    /// <summary>
    /// Цвет "Предупреждение".
    /// </summary>
    public static readonly Color AlarmColor = Colors.DarkOrange;

    /// <summary>
    /// Цвет "Авария".
    /// </summary>
    public static readonly Color DangerColor = Colors.Red;

    /// <summary>
    /// Цвет "Не достоверен".
    /// </summary>
    public static readonly Color InvalidColor = Colors.BlueViolet;

    /// <summary>
    /// Цвет "Неисправность".
    /// </summary>
    public static readonly Color FailureColor = Colors.Blue;

    /// <summary>
    /// Цвет кнопок по умолчанию.
    /// </summary>
    public static readonly Color DefaultColor = Colors.Gray;
}
