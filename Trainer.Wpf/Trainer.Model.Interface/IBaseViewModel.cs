namespace Trainer.Model.Interface;

/// <summary>
/// Базовый интерфейс для моделей представлений проекта.
/// </summary>
public interface IBaseViewModel
{
    /// <summary>
    /// Имя.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Выбран ли.
    /// </summary>
    bool Selected { get; set; }

    /// <summary>
    /// Развернут ли.
    /// </summary>
    bool Expanded { get; set; }

    /// <summary>
    /// Разворачивает элемент.
    /// </summary>
    /// <param name="viewModel">Модель представления элемента.</param>
    void Expand(IBaseViewModel viewModel);
}
