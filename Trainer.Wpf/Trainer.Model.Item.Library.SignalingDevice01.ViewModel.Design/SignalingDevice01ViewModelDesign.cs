using System.Windows.Media;

using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SignalingDevice01.ViewModel.Design;

/// <summary>
/// Представление модели вида формы светового сигнала.
/// для использования в дизайнере представлений.
/// </summary>
public sealed class SignalingDevice01ViewModelDesign : BaseFormDiscreteStateItemViewModel
{
    /// <summary>
    /// Цвет границы элемента.
    /// </summary>
    public Color BorderColor { get; set; }

    /// <summary>
    /// Толщина границы элемента.
    /// </summary>
    public double StrokeThickness { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public SignalingDevice01ViewModelDesign()
    {
        // Sample 150 by 150 square for the designer preview.
        ItemWidth = 150;
        ItemHeight = 150;
        ItemColor = DefaultColors.DefaultColor;
        BorderColor = Color5;
        // Sample discrete state: the first value is 1 and the other four are 0.
        ItemValue1 = 1;
        ItemValue2 = 0;
        ItemValue3 = 0;
        ItemValue4 = 0;
        ItemValue5 = 0;
        // A thickness of 1 keeps the border visible at the sample size.
        StrokeThickness = 1;
    }

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => @"Signaling Device 01";
}
