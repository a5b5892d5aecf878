using System;
using System.Windows.Input;
using System.Xml.Serialization;
using Trainer.Helpers;
using Trainer.Model.ViewModel;

namespace Trainer.Model;

/// <summary>
/// Функциональные клавиши.
/// </summary>
[System.Serializable]
public class FuncKey
{
    [XmlIgnore]
    private FuncKeyViewModel _viewModel = null!;

    #region Свойства, предназначенные для сериализации/десериализации

    /// <summary>
    /// Значение клавиши.
    /// </summary>
    public Key KeyValue { get; set; }

    /// <summary>
    /// Тип задаваемой команды.
    /// </summary>
    public CustomCommand CustomCommandType { get; set; }

    /// <summary>
    /// Имя формы, на которую необходимо перейти.
    /// </summary>
    public string? TransitionToFormName { get; set; }

    #endregion

    #region Свойства, НЕ предназначенные для сериализации/десериализации

    /// <summary>
    /// Модель представления.
    /// </summary>
    [XmlIgnore]
    public FuncKeyViewModel ViewModel
    {
        get
        {
            // The getter throws until GetViewModel has been called at least once.
            if (_viewModel == null)
            {
                throw new InvalidOperationException("FuncKey ViewModel is null.");
            }

            return _viewModel;
        }
    }

    #endregion

    /// <summary>
    /// Создает функциональную клавишу.
    /// </summary>
    public FuncKey()
    {
        // New keys default to F1; XmlSerializer overwrites this when the element is present.
        KeyValue = Key.F1;
    }

    /// <summary>
    /// Получить модель представления.
    /// </summary>
    /// <param name="eventsBus">Шина событий.</param>
    /// <returns>Модель представления.</returns>
    public FuncKeyViewModel GetViewModel(WeakEventsBus eventsBus)
    {
        // Each call builds a new view model and replaces the cached one. The earlier instance
        // still wraps this same FuncKey.
        _viewModel = new FuncKeyViewModel(this, eventsBus);
        return _viewModel;
    }
}
