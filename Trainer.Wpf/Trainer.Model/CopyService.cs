using Trainer.Model.ViewModel;

namespace Trainer.Model;

/// <summary>
/// Сервис копирования.
/// </summary>
public static class CopyService
{
    /// <summary>
    /// Копируемый элемент.
    /// </summary>
    public static BaseViewModel? Copy { get; set; }

    /// <summary>
    /// Копируемые элементы.
    /// </summary>
    public static BaseViewModel[]? ItemCopies { get; set; }

    /// <summary>
    /// Копируемые группы.
    /// </summary>
    public static BaseViewModel[]? GroupCopies { get; set; }
}
