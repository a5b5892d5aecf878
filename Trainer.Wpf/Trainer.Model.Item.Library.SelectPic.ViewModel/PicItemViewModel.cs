using System;
using System.IO;
using System.Windows.Input;
using Shared.MvvmHelpers;

using Trainer.InputDialogs.StandartDialogs;
using Trainer.Model.ViewModel;
using Trainer.Settings;

namespace Trainer.Model.Item.Library.SelectPic.ViewModel;

/// <summary>
/// Представление модели изображения для элемента управления выбора изображения.
/// </summary>
public sealed class PicItemViewModel : ViewModelBase
{
    /// <summary>
    /// Модель.
    /// </summary>
    private readonly PicItem _picItem;

    /// <summary>
    /// Используются полные пути.
    /// </summary>
    private bool _usingFullPaths;

    /// <summary>
    /// Владелец.
    /// </summary>
    private SelectPicViewModel _owner;

    /// <summary>
    /// Заголовок изображения.
    /// </summary>
    public string Title
    {
        get
        {
            // Numbers are 1-based positions in the owner's list. IndexOf gives -1 for an item not
            // in the list, which shows as 0.
            if (_owner != null)
                return ImageAvailable
                    ? $@"{_owner.ImageSources.IndexOf(this) + 1}. {Path.GetFileName(ImageSource)}"
                    : $@"{_owner.ImageSources.IndexOf(this) + 1}. [Файл не выбран]";
            else
                return ImageAvailable ? Path.GetFileName(ImageSource) : @"[Файл не выбран]";
        }
    }

    /// <summary>
    /// Путь к файлу изображения.
    /// </summary>
    public string ImageSource
    {
        // Reads resolve the stored path through BaseViewModel.GetFullPath, so File.Exists in
        // ImageAvailable gets the resolved form.
        get => BaseViewModel.GetFullPath(_picItem.ImageSource);
        set
        {
            // Whether the stored form is full or converted depends on UsingFullPaths.
            // ImageAvailable and Title are derived from the path, so they are notified too.
            _picItem.ImageSource = BaseViewModel.ConvertPath(value, UsingFullPaths);
            OnPropertyChanged(nameof(ImageSource));
            OnPropertyChanged(nameof(ImageAvailable));
            OnPropertyChanged(nameof(Title));
        }
    }

    /// <summary>
    /// Состояние косвенной переменной.
    /// </summary>
    public int Trigger
    {
        get => _picItem.Trigger;
        set
        {
            _picItem.Trigger = value;
            OnPropertyChanged(nameof(Trigger));
        }
    }

    /// <summary>
    /// Указывает, что изображение доступно.
    /// </summary>
    public bool ImageAvailable =>
        !string.IsNullOrEmpty(ImageSource)
        && File.Exists(ImageSource);

    /// <summary>
    /// Используются полные пути.
    /// </summary>
    public bool UsingFullPaths
    {
        get => _usingFullPaths;
        set
        {
            _usingFullPaths = value;
            // Assigning ImageSource to itself rewrites the stored path in the new form. It is
            // skipped when no path is stored.
            if (!string.IsNullOrEmpty(_picItem.ImageSource))
                ImageSource = ImageSource;
        }
    }

    public ICommand OpenImageCommand { get; set; }

    public ICommand RemoveCommand { get; set; }

    /// <summary>
    /// Редактура настроек.
    /// </summary>
    private TrainerEditorSettings _settings = TrainerEditorSettings.Open();

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="picItem">Модель.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException">picItem is null.</exception>
    public PicItemViewModel(PicItem picItem, SelectPicViewModel owner)
    {
        _picItem = picItem ?? throw new ArgumentNullException(
            @"PicItemViewModel argument picItem is null.");

        _owner = owner;

        OpenImageCommand = new ViewCommand(ExecuteOpenImageCommand, _ => true);

        // Remove is enabled only with an owner, because the owner does the removal.
        RemoveCommand = new ViewCommand(ExecuteRemove, _ => _owner != null);
    }

    /// <summary>
    /// Выполняется при выполнении команды <see cref="OpenImageCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteOpenImageCommand(object parameter)
    {
        // The dialog starts at the last opened image. A cancelled dialog or a missing file leaves
        // ImageSource and the setting unchanged.
        var imageFile = WindowsDialogs.SelectFileToOpen(_settings.LastOpenedItemImage, string.Empty,
            @"Images|*.bmp;*.gif;*.jpg;*.png");
        if (!string.IsNullOrEmpty(imageFile) && File.Exists(imageFile))
        {
            ImageSource = imageFile;
            _settings.LastOpenedItemImage = imageFile;
        }
    }


    /// <summary>
    /// Выполняется при выполнении команды <see cref="RemoveCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteRemove(object parameter)
    {
        if (_owner != null) _owner.RemovePicItem(_picItem, this);
    }
}
