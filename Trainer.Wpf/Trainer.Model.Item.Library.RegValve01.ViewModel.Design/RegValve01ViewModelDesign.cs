using System.Collections.Generic;
using System.Linq;
using Trainer.Model.Item.Valves.ViewModel.Design;

namespace Trainer.Model.Item.Library.RegValve01.ViewModel.Design;

/// <summary>
/// Представление модели вида формы регулирующего клапана 01.
/// для использования в дизайнере представлений.
/// </summary>
public sealed class RegValve01ViewModelDesign : ValveCmdStateItemViewModelDesign
{
    /// <summary>
    /// Вариант отображения.
    /// </summary>
    public int Variant { get; set; }

    /// <summary>
    /// Список вариантов отображения.
    /// </summary>
    public List<RegValve01VariantViewModel> Variants { get; private set; }

    /// <summary>
    /// Выделенный вариант отображения.
    /// </summary>
    public RegValve01VariantViewModel SelectedVariant { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public RegValve01ViewModelDesign()
    {
        // Same 75 by 85 footprint as the RegValve01Item defaults.
        ItemWidth = 75;
        ItemHeight = 85;
        // Variant 1 is the first entry of GetVariants, so Variant and SelectedVariant agree.
        Variant = 1;

        Variants = RegValve01VariantViewModel.GetVariants();
        // Null if the variant list were empty.
        SelectedVariant = Variants.FirstOrDefault();
    }

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => @"Reg Valve 01";
}
