using System;
namespace Trainer.Model.Item.Library.SelectPic;

/// <summary>
/// Модель изображения для элемента управления выбора изображения.
/// </summary>
[Serializable]
public sealed class PicItem
{
    /// <summary>
    /// Путь к файлу изображения.
    /// </summary>
    public string ImageSource { get; set; }

    /// <summary>
    /// Состояние косвенной переменной.
    /// </summary>
    public int Trigger { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public PicItem() => Trigger = -1;

    /// <summary>
    /// Создает копию модели.
    /// </summary>
    /// <returns>Модель.</returns>
    public PicItem Copy() => new() { ImageSource = ImageSource, Trigger = Trigger };
}
