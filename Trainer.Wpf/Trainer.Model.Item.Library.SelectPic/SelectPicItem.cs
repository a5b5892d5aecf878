using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.SelectPic.ViewModel;

namespace Trainer.Model.Item.Library.SelectPic;

/// <summary>
/// Модель элемента управления выбора изображения.
/// </summary>
[Serializable]
public sealed class SelectPicItem : ModelFormItem
{
    /// <summary>
    /// Модель представления модели для прослойки между XAML и реализацией проекта.
    /// </summary>
    [XmlIgnore] private IFormItemViewModel _viewModel;

    /// <summary>
    /// Имя элемента управления.
    /// </summary>
    [XmlIgnore] public override string ItemName { get; } = "SelectPic";

    /// <summary>
    /// Список изображений.
    /// </summary>
    public List<PicItem> ImageSources { get; set; }

    /// <summary>
    /// Способ растягивания изображения.
    /// </summary>
    [XLSheetColumn(17, Header = "Способ растягивания")]
    public Stretch ImageStretch { get; set; }

    /// <summary>
    /// Направление растягивания изображения.
    /// </summary>
    [XLSheetColumn(18, Header = "Направление растягивания")]
    public StretchDirection ImageStretchDirection { get; set; }

    /// <summary>
    /// Модель представления модели для прослойки между XAML и реализацией проекта.
    /// </summary>
    [XmlIgnore]
    public override IFormItemViewModel ViewModel
    {
        // Created on first access and cached. The setter can replace it.
        get => _viewModel ?? (_viewModel = new SelectPicViewModel(this));
        set => _viewModel = value;
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public SelectPicItem()
    {
        // Name starts as the fixed ItemName.
        Name = ItemName;

        ImageSources = new List<PicItem>();
        ImageStretch = Stretch.Fill;
        ImageStretchDirection = StretchDirection.Both;
    }

    /// <summary>
    /// Сохранить объект в текущий файл.
    /// </summary>
    public override void Save()
    {
        // Without a file name nothing is saved. The object is serialized under the base type
        // ModelFormItem.
        if (!string.IsNullOrEmpty(FileName))
            SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
    }

    /// <summary>
    /// Создать копию элемента управления.
    /// </summary>
    public override ModelFormItem Copy()
    {
        // Pictures are copied one by one, so the copy never shares PicItem instances with this
        // item. A null list stays null.
        var modelCopy = new SelectPicItem
        {
            ImageSources = ImageSources?.Select(e => e.Copy()).ToList(),
            ImageStretch = ImageStretch,
            ImageStretchDirection = ImageStretchDirection
        };

        // Copies the members of the base type.
        CopyTo(modelCopy);

        return modelCopy;
    }
}
