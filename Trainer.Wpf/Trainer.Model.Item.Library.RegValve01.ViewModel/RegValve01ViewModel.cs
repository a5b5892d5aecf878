using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Valves.ViewModel;

namespace Trainer.Model.Item.Library.RegValve01.ViewModel;

/// <summary>
/// Представление модели вида формы регулирующего клапана 01.
/// </summary>
public sealed class RegValve01ViewModel : ValveCmdStateItemViewModel
{
    /// <summary>
    /// Модель.
    /// </summary>
    private readonly RegValve01Item _model;

    /// <summary>
    /// Выделенный вариант отображения.
    /// </summary>
    private RegValve01VariantViewModel _selectedVariant;

    /// <summary>
    /// Вариант отображения.
    /// </summary>
    public int Variant
    {
        get => _model.Variant;
        set
        {
            _model.Variant = value;
            OnPropertyChanged(nameof(Variant));
        }
    }

    /// <summary>
    /// Список вариантов отображения.
    /// </summary>
    public List<RegValve01VariantViewModel> Variants { get; private set; }

    /// <summary>
    /// Выделенный вариант отображения.
    /// </summary>
    public RegValve01VariantViewModel SelectedVariant
    {
        get => _selectedVariant;
        set
        {
            _selectedVariant = value;
            OnPropertyChanged(nameof(SelectedVariant));
            // A null selection leaves Variant unchanged. Setting Variant directly does not move
            // SelectedVariant.
            if (_selectedVariant != null) Variant = _selectedVariant.Variant;
        }
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="model">Модель.</param>
    /// <exception cref="ArgumentNullException">model is null.</exception>
    public RegValve01ViewModel(RegValve01Item model) : base(model)
    {
        _model = model ?? throw new ArgumentNullException(@"RegValve01ViewModel argument model is null.");

        Variants = RegValve01VariantViewModel.GetVariants();
        // Picks the entry matching the stored Variant. A number outside 1 to 3 gives a null
        // selection and keeps the stored number. Otherwise this writes back the same number it
        // read.
        SelectedVariant = Variants.FirstOrDefault(variant => variant.Variant == Variant);

        // Runs after the model and variants are in place.
        InitState();
        InitCommand();
    }

    /// <summary>
    /// Создает копию представления модели.
    /// </summary>
    /// <returns>Копия<see cref="BaseFormItemViewModel"/></returns>
    public override BaseFormItemViewModel Copy() => new RegValve01ViewModel(_model.Copy() as RegValve01Item);

    /// <summary>
    /// Создает новый экземпляр модели.
    /// </summary>
    /// <param name="formFileName">Полный путь к файлу XML формы.</param>
    /// <param name="itemName">Имя создаваемого элемента.</param>
    /// <returns>Созданная модель.</returns>
    public override ModelFormItem NewItem(string formFileName, string itemName) =>
        ModelFormItem.New<RegValve01Item>(Path.GetDirectoryName(formFileName), itemName);

    /// <summary>
    /// Возвращает строку, которая представляет текущий объект.
    /// </summary>
    public override string ToString() => _model.ItemName;
}
