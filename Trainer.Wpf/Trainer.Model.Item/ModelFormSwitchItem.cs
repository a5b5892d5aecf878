/*
 * Adds an "on" colour and an "off" colour to a form item model, and carries both over when the
 * item's settings are copied to another item.
 */
using System;
using System.Windows.Media;

using Trainer.CustomAttributes;

namespace Trainer.Model.Item
{
    /// <summary>
    /// Модель элемента-переключателя: основная привязка даёт состояние «Вкл»/«Выкл», каждому свой цвет.
    /// </summary>
    [Serializable]
    public abstract class ModelFormSwitchItem : ModelFormItem
    {
        [XLSheetColumn(14, Header = "Цвет Вкл")]
        public Color OnColor { get; set; }

        [XLSheetColumn(15, Header = "Цвет Выкл")]
        public Color OffColor { get; set; }

        public override void CopyTo(ModelFormItem item)
        {
            // Only a switch-item target takes the two colours; any other target still receives the
            // base settings copied below.
            if (item is ModelFormSwitchItem switchItem)
            {
                switchItem.OnColor = OnColor;
                switchItem.OffColor = OffColor;
            }
            base.CopyTo(item);
        }
    }
}
