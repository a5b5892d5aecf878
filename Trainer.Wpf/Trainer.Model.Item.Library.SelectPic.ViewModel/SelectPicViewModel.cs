using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Shared.MvvmHelpers;

using Trainer.CustomEventArgs;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SelectPic.ViewModel;

/// <summary>
/// Представление модели элемента управления выбора изображения.
/// </summary>
public sealed class SelectPicViewModel : FormItemViewModel
{
    /// <summary>
    /// Модель.
    /// </summary>
    private readonly SelectPicItem _selectPicItem;

    /// <summary>
    /// Выбранное изображение.
    /// </summary>
    private PicItemViewModel _selectedImage;

    /// <summary>
    /// Список изображений.
    /// </summary>
    public ObservableCollection<PicItemViewModel> ImageSources { get; }

    /// <summary>
    /// Выбранное изображение.
    /// </summary>
    public PicItemViewModel SelectedImage
    {
        get => _selectedImage;
        set
        {
            // Raises PropertyChanged only on a real change.
            if (_selectedImage != value)
            {
                _selectedImage = value;
                OnPropertyChanged(nameof(SelectedImage));
            }
        }
    }

    /// <summary>
    /// Способ растягивания изображения.
    /// </summary>
    public Stretch ImageStretch
    {
        get => _selectPicItem.ImageStretch;
        set
        {
            _selectPicItem.ImageStretch = value;
            OnPropertyChanged(nameof(ImageStretch));
        }
    }

    /// <summary>
    /// Направление растягивания изображения.
    /// </summary>
    public StretchDirection ImageStretchDirection
    {
        get => _selectPicItem.ImageStretchDirection;
        set
        {
            _selectPicItem.ImageStretchDirection = value;
            OnPropertyChanged(nameof(ImageStretchDirection));
        }
    }

    /// <summary>
    /// Представление элемента управления используется с полными путями.
    /// </summary>
    public override bool UsingFullPaths
    {
        get => _usingFullPaths;
        set
        {
            // Stored before it is propagated, so pictures added later read the current value.
            _usingFullPaths = value;
            foreach (var viewModel in ImageSources)
                viewModel.UsingFullPaths = value;
        }
    }

    /// <summary>
    /// Команда добавления нового изображения.
    /// </summary>
    public ICommand AddImageCommand { get; set; }

    /// <summary>
    /// Команда очищения списка изображений.
    /// </summary>
    public ICommand ClearImagesCommand { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="selectPicItem">Модель.</param>
    /// <exception cref="ArgumentNullException">selectPicItem is null.</exception>
    public SelectPicViewModel(SelectPicItem selectPicItem)
        : base(selectPicItem)
    {
        _selectPicItem = selectPicItem ??
                         throw new ArgumentNullException(@"SelectPicViewModel argument selectPicItem is null.");

        // One view model per model picture, in the same order. Adding, removing and clearing keep
        // both lists in step.
        ImageSources = new ObservableCollection<PicItemViewModel>();
        foreach (var pic in _selectPicItem.ImageSources)
            ImageSources.Add(new PicItemViewModel(pic, this));

        // In the viewer the selection comes only from the bound variable. Elsewhere the first
        // picture is preselected, or null when the list is empty.
        if (!UsedInViewer)
            SelectedImage = ImageSources.FirstOrDefault();

        AddImageCommand = new ViewCommand(ExecuteAddImage, _ => true);

        // Clearing is offered only while there is at least one picture.
        ClearImagesCommand = new ViewCommand(ExecuteClearImages, _ => ImageSources.Count > 0);
    }

    /// <summary>
    /// Создает копию представления модели.
    /// </summary>
    /// <returns>Копия<see cref="BaseFormItemViewModel"/></returns>
    public override BaseFormItemViewModel Copy() => new SelectPicViewModel(_selectPicItem.Copy() as SelectPicItem);

    /// <summary>
    /// Создает новый экземпляр модели.
    /// </summary>
    /// <param name="formFileName">Полный путь к файлу XML формы.</param>
    /// <param name="itemName">Имя создаваемого элемента.</param>
    /// <returns>Созданная модель.</returns>
    public override ModelFormItem NewItem(string formFileName, string itemName) =>
        ModelFormItem.New<SelectPicItem>(Path.GetDirectoryName(formFileName), itemName);

    /// <summary>
    /// Удаляет модель из списка моделей.
    /// </summary>
    /// <param name="model">Модель.</param>
    /// <param name="viewModel">Представление модели.</param>
    public void RemovePicItem(PicItem model, PicItemViewModel viewModel)
    {
        // Removes the picture from both the view list and the model list. Then the Title change is
        // raised for every remaining picture so bound views refresh it.
        ImageSources.Remove(viewModel);
        _selectPicItem.ImageSources.Remove(model);
        foreach (var pvm in ImageSources)
            pvm.OnPropertyChanged(nameof(pvm.Title));
    }

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => _selectPicItem.ItemName;

    /// <summary>
    /// Выполняется при выполнении команды <see cref="AddImageCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteAddImage(object parameter)
    {
        var newPic = new PicItem();
        _selectPicItem.ImageSources.Add(newPic);
        // New pictures copy the current path mode, because the UsingFullPaths setter only updates
        // pictures that already exist.
        ImageSources.Add(new PicItemViewModel(newPic, this) { UsingFullPaths = UsingFullPaths });
    }

    /// <summary>
    /// Выполняется при выполнении команды <see cref="ClearImagesCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteClearImages(object parameter)
    {
        // Both lists are cleared and the selection reset, so no view keeps showing a removed
        // picture.
        ImageSources.Clear();
        _selectPicItem.ImageSources.Clear();
        SelectedImage = null;
    }

    /// <summary>
    /// Выполняется при получении косвеннной переменной элемента управления.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="args">Параметры сообщения.</param>
    protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
    {
        var switchValue = args.ToInt();

        // If several pictures share a trigger value, the last one in the list wins. If none
        // matches, the selection becomes null and no picture is shown. New pictures start with
        // trigger -1.
        SelectedImage = ImageSources.LastOrDefault(e => e.Trigger == switchValue);
    }
}
