/*
 * Model of a rotary mode switch for a regulator, a discrete-state item whose four states map to
 * pointer angles. Its view model is created lazily on first access. Saving and copying follow the
 * common model pattern.
 */
using System;
using System.Windows;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.SwitchPID.ViewModel;

namespace Trainer.Model.Item.Library.SwitchPID
{
    /// <summary>
    /// Поворотный переключатель режима регулятора: состояния 1–4 поворачивают указатель на Value1–Value4 градусов.
    /// </summary>
    [Serializable]
    public sealed class SwitchPIDItem : ModelFormDiscreteStateItem
    {
        [XmlIgnore] private IFormItemViewModel _viewModel;

        [XmlIgnore]
        public override IFormItemViewModel ViewModel { get => _viewModel ??= new SwitchPIDViewModel(this); set => _viewModel = value; }

        [XmlIgnore]
        public override string ItemName { get; } = "Switch PID";

        public SwitchPIDItem()
        {
            ItemSize = new Size(50, 50);
            // The default angles step one quarter turn per state: 0, 90, 180 and 270.
            Value1 = 0;
            Value2 = 90;
            Value3 = 180;
            Value4 = 270;
            Name = ItemName;
        }

        public override void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // The new instance starts with the constructor's defaults, and CopyTo then overwrites
            // them with this item's values.
            SwitchPIDItem itemCopy = new SwitchPIDItem();
            CopyTo(itemCopy);
            return itemCopy;
        }
    }
}
