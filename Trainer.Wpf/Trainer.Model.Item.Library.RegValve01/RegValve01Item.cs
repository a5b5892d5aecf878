using System;
using System.Windows;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.RegValve01.ViewModel;
using Trainer.Model.Item.Valves;

namespace Trainer.Model.Item.Library.RegValve01;

/// <summary>
/// Модель регулирующего клапана 01.
/// </summary>
[Serializable]
public sealed class RegValve01Item : ValveCmdStateItem
{
    /// <summary>
    /// Display name, also used as ItemName and default Name.
    /// </summary>
    public const string DESCRIPTION = @"Reg Valve 01";

    /// <summary>
    /// Модель представления модели для прослойки между XAML и реализацией проекта.
    /// </summary>
    [XmlIgnore] private IFormItemViewModel _viewModel;

    /// <summary>
    /// Вариант отображения.
    /// </summary>
    public int Variant { get; set; }

    /// <summary>
    /// Модель представления модели для прослойки между XAML и реализацией проекта.
    /// </summary>
    [XmlIgnore]
    public override IFormItemViewModel ViewModel
    {
        // Created on first read and cached. It is excluded from XML, so a loaded item builds a
        // fresh one.
        get => _viewModel ?? (_viewModel = new RegValve01ViewModel(this));
        set => _viewModel = value;
    }

    /// <summary>
    /// Имя вида формы.
    /// </summary>
    [XmlIgnore] public override string ItemName { get; } = DESCRIPTION;

    public RegValve01Item()
    {
        ItemSize = new Size(75, 85);
        // ItemName's initializer has already run, so Name receives DESCRIPTION.
        Name = ItemName;
        Variant = 1;
    }

    /// <summary>
    /// Сохранить объект в текущий файл.
    /// </summary>
    public override void Save()
    {
        // With no FileName nothing is written and no error is raised. The item is serialized under
        // the ModelFormItem type.
        if (!string.IsNullOrEmpty(FileName))
            SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
    }

    /// <summary>
    /// Создать копию элемента управления.
    /// </summary>
    public override ModelFormItem Copy()
    {
        // Variant is set here; the rest of the state is filled in by CopyTo.
        var modelCopy =
            new RegValve01Item
            {
                Variant = Variant
            };
        CopyTo(modelCopy);
        return modelCopy;
    }
}
