using System.Collections.Generic;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.RegValve01.ViewModel;

/// <summary>
/// Представление модели варианта отображения элемента региулирующего клапана 01.
/// </summary>
public sealed class RegValve01VariantViewModel : VariantViewModel
{
    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="variant">Вариант.</param>
    /// <param name="description">Описание.</param>
    public RegValve01VariantViewModel(int variant, string description) : base(variant, description)
    {
    }

    /// <summary>
    /// Создает и возвращает список вариантов.
    /// </summary>
    /// <returns>Список вариантов.</returns>
    public static List<RegValve01VariantViewModel> GetVariants()
    {
        // Builds a new list on every call, so each caller gets its own instances. The numbers 1 to
        // 3 are the values stored in RegValve01Item.Variant.
        return new List<RegValve01VariantViewModel>
        {
            new RegValve01VariantViewModel(1, @"Обычный"),
            new RegValve01VariantViewModel(2, @"Повернут на 90 гр."),
            new RegValve01VariantViewModel(3, @"Повернут на -90 гр.")
        };
    }
}
