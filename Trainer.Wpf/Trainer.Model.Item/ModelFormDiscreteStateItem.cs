/*
 * Holds the settings of a five-slot discrete-state element. Each slot has a color, a comparison
 * value, a tag source, a priority and an output value, stored as five numbered properties per kind
 * rather than as arrays. Every slot property carries an XLSheetColumn number so the spreadsheet
 * export and import move it, and the five sources also carry Tag so GetAllBindings collects them.
 * The constructor fills in defaults, and CopyTo passes all 25 slot settings on before the common
 * ones.
 */
using System;
using System.Windows.Media;

using Trainer.CustomAttributes;

namespace Trainer.Model.Item
{
    /// <summary>
    /// Модель элемента с дискретными состояниями: до пяти привязок; когда значение привязки i равно Discrete i,
    /// элемент принимает цвет Color i и выходное значение Value i (из совпавших побеждает больший Priority i).
    /// </summary>
    [Serializable]
    public abstract class ModelFormDiscreteStateItem : ModelFormItem
    {
        /// <summary>
        /// Numbering starts at 14 because ModelFormItem's common settings take columns 2 to 13.
        /// Each element kind gets its own sheet, so ModelFormStateItem reusing 14 onward doesn't
        /// collide with these columns.
        /// </summary>
        [XLSheetColumn(14, Header = "Цвет 1")]
        public Color Color1 { get; set; }
        [XLSheetColumn(15, Header = "Цвет 2")]
        public Color Color2 { get; set; }
        [XLSheetColumn(16, Header = "Цвет 3")]
        public Color Color3 { get; set; }
        [XLSheetColumn(17, Header = "Цвет 4")]
        public Color Color4 { get; set; }
        [XLSheetColumn(18, Header = "Цвет 5")]
        public Color Color5 { get; set; }

        [XLSheetColumn(19, Header = "Дискрет 1")]
        public int Discrete1 { get; set; }
        [XLSheetColumn(20, Header = "Дискрет 2")]
        public int Discrete2 { get; set; }
        [XLSheetColumn(21, Header = "Дискрет 3")]
        public int Discrete3 { get; set; }
        [XLSheetColumn(22, Header = "Дискрет 4")]
        public int Discrete4 { get; set; }
        [XLSheetColumn(23, Header = "Дискрет 5")]
        public int Discrete5 { get; set; }

        /// <summary>
        /// Tag marks these five strings for GetAllBindings, which reads every public string
        /// property with that attribute on the runtime type.
        /// </summary>
        [XLSheetColumn(24, Header = "Привязка 1"), Tag]
        public string Source1 { get; set; }
        [XLSheetColumn(25, Header = "Привязка 2"), Tag]
        public string Source2 { get; set; }
        [XLSheetColumn(26, Header = "Привязка 3"), Tag]
        public string Source3 { get; set; }
        [XLSheetColumn(27, Header = "Привязка 4"), Tag]
        public string Source4 { get; set; }
        [XLSheetColumn(28, Header = "Привязка 5"), Tag]
        public string Source5 { get; set; }

        [XLSheetColumn(29, Header = "Приоритет 1")]
        public int Priority1 { get; set; }
        [XLSheetColumn(30, Header = "Приоритет 2")]
        public int Priority2 { get; set; }
        [XLSheetColumn(31, Header = "Приоритет 3")]
        public int Priority3 { get; set; }
        [XLSheetColumn(32, Header = "Приоритет 4")]
        public int Priority4 { get; set; }
        [XLSheetColumn(33, Header = "Приоритет 5")]
        public int Priority5 { get; set; }

        [XLSheetColumn(34, Header = "Значение 1")]
        public double Value1 { get; set; }
        [XLSheetColumn(35, Header = "Значение 2")]
        public double Value2 { get; set; }
        [XLSheetColumn(36, Header = "Значение 3")]
        public double Value3 { get; set; }
        [XLSheetColumn(37, Header = "Значение 4")]
        public double Value4 { get; set; }
        [XLSheetColumn(38, Header = "Значение 5")]
        public double Value5 { get; set; }

        /// <summary>
        /// By default every slot compares against 1. Priorities are 1, 1, 2 and 2, and Priority5
        /// stays 0. Values stay 0.0 and sources stay null, so no slot has a binding until one is
        /// set.
        /// </summary>
        protected ModelFormDiscreteStateItem()
        {
            Color1 = Colors.Green;
            Color2 = Colors.Red;
            Color3 = Colors.Black;
            Color4 = Colors.Yellow;
            Color5 = Colors.BlueViolet;
            Discrete1 = 1;
            Discrete2 = 1;
            Discrete3 = 1;
            Discrete4 = 1;
            Discrete5 = 1;
            Priority1 = 1;
            Priority2 = 1;
            Priority3 = 2;
            Priority4 = 2;
        }

        public override void CopyTo(ModelFormItem item)
        {
            // Slot settings are copied only when the target is also a discrete-state item. For any
            // other target, only the common settings below are copied.
            if (item is ModelFormDiscreteStateItem target)
            {
                target.Color1 = Color1;
                target.Color2 = Color2;
                target.Color3 = Color3;
                target.Color4 = Color4;
                target.Color5 = Color5;
                target.Discrete1 = Discrete1;
                target.Discrete2 = Discrete2;
                target.Discrete3 = Discrete3;
                target.Discrete4 = Discrete4;
                target.Discrete5 = Discrete5;
                target.Source1 = Source1;
                target.Source2 = Source2;
                target.Source3 = Source3;
                target.Source4 = Source4;
                target.Source5 = Source5;
                target.Priority1 = Priority1;
                target.Priority2 = Priority2;
                target.Priority3 = Priority3;
                target.Priority4 = Priority4;
                target.Priority5 = Priority5;
                target.Value1 = Value1;
                target.Value2 = Value2;
                target.Value3 = Value3;
                target.Value4 = Value4;
                target.Value5 = Value5;
            }
            // Called in every case, so Name, position, common bindings and the rest always reach
            // the target.
            base.CopyTo(item);
        }
    }
}
