using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Shared.MvvmHelpers;

using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SelectPic.ViewModel.Design;

/// <summary>
/// Представление модели элемента управления выбора изображения.
/// для использования в дизайнере представлений.
/// </summary>
public sealed class SelectPicViewModelDesign : BaseFormItemViewModel
{
    /// <summary>
    /// Список изображений.
    /// </summary>
    public ObservableCollection<PicItemViewModelDesign> ImageSources { get; }

    /// <summary>
    /// Выбранное изображение.
    /// </summary>
    public PicItemViewModelDesign SelectedImage { get; set; }

    /// <summary>
    /// Способ растягивания изображения.
    /// </summary>
    public Stretch ImageStretch { get; set; }

    /// <summary>
    /// Направление растягивания изображения.
    /// </summary>
    public StretchDirection ImageStretchDirection { get; set; }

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
    public SelectPicViewModelDesign()
    {
        // Sample size of 75 by 25 gives the control a visible extent in the designer.
        ItemWidth = 75;
        ItemHeight = 25;
        // Fill with Both lets the image scale up or down and ignore its aspect ratio to fill the
        // item bounds.
        ImageStretch = Stretch.Fill;
        ImageStretchDirection = StretchDirection.Both;
        ItemColor = Colors.Gray;

        // The list starts empty and nothing in this class adds to it.
        ImageSources = new ObservableCollection<PicItemViewModelDesign>();

        // Add is always allowed, but its handler is empty, so the list does not grow.
        AddImageCommand = new ViewCommand(ExecuteAddImage, _ => true);

        // Clear is enabled only while the list holds at least one image. With the empty list above
        // it shows as disabled.
        ClearImagesCommand = new ViewCommand(ExecuteClearImages, _ => ImageSources.Count > 0);
    }

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => @"SelectPic";

    /// <summary>
    /// Выполняется при выполнении команды <see cref="AddImageCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteAddImage(object parameter)
    {
    }

    /// <summary>
    /// Выполняется при выполнении команды <see cref="ClearImagesCommand"/>.
    /// </summary>
    /// <param name="parameter">Параметр команды.</param>
    private void ExecuteClearImages(object parameter)
    {
    }
}
