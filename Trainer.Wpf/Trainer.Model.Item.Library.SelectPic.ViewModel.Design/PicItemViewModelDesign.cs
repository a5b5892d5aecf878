using System.Windows.Input;
using Shared.MvvmHelpers;

namespace Trainer.Model.Item.Library.SelectPic.ViewModel.Design;

/// <summary>
/// Представление модели изображения для элемента управления выбора изображения.
/// для использования в дизайнере представлений.
/// </summary>
public sealed class PicItemViewModelDesign
{
    /// <summary>
    /// Заголовок изображения.
    /// </summary>
    public string Title { get; }

    /// <summary>
    /// Путь к файлу изображения.
    /// </summary>
    public string ImageSource { get; set; }

    /// <summary>
    /// Состояние косвенной переменной.
    /// </summary>
    public int Trigger { get; set; }

    /// <summary>
    /// Указывает, что изображение доступно.
    /// </summary>
    public bool ImageAvailable => true;

    /// <summary>
    /// Command for opening an image. In this designer model its handler does nothing.
    /// </summary>
    public ICommand OpenImageCommand { get; set; }

    /// <summary>
    /// Command for removing the image. Its handler is also empty.
    /// </summary>
    public ICommand RemoveCommand { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public PicItemViewModelDesign()
    {
        // CanExecute always returns true, so both buttons show as enabled in the designer and
        // clicking them has no effect.
        OpenImageCommand = new ViewCommand(ExecuteOpenImageCommand, _ => true);

        RemoveCommand = new ViewCommand(ExecuteRemove, _ => true);
    }

    /// <summary>
    /// Выполняется при выполнении команды <see cref="OpenImageCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteOpenImageCommand(object parameter)
    {
    }


    /// <summary>
    /// Выполняется при выполнении команды <see cref="RemoveCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteRemove(object parameter)
    {
    }
}
