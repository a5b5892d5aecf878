/*
 * Holds the settings of an analog state element: five state colors, four setpoints, two scale
 * bounds, a Tag source for each setpoint and bound, and a display format. Colors, setpoints and
 * bounds have spreadsheet columns 14 to 24. The six sources carry only Tag, so GetAllBindings
 * picks them up but the spreadsheet doesn't carry them. The constructor sets defaults, and CopyTo
 * passes all 18 own settings on before the common ones.
 */
using System;
using System.Windows.Media;

using Trainer.CustomAttributes;

namespace Trainer.Model.Item
{
    /// <summary>
    /// Модель аналогового элемента: значение основной привязки сравнивается с границами шкалы и уставками,
    /// каждому состоянию (норма, предупреждение, авария, неисправность, недостоверно) свой цвет.
    /// </summary>
    [Serializable]
    public abstract class ModelFormStateItem : ModelFormItem
    {
        [XLSheetColumn(14, Header = "Цвет Норма")]
        public Color NormalColor { get; set; }

        [XLSheetColumn(15, Header = "Цвет Предупреждение")]
        public Color AlarmColor { get; set; }

        [XLSheetColumn(16, Header = "Цвет Авария")]
        public Color DangerColor { get; set; }

        [XLSheetColumn(17, Header = "Цвет Неисправность")]
        public Color FailureColor { get; set; }

        [XLSheetColumn(18, Header = "Цвет Недостоверно")]
        public Color InvalidColor { get; set; }

        [XLSheetColumn(19, Header = "HiHi")]
        public double HiHi { get; set; }

        [XLSheetColumn(20, Header = "Hi")]
        public double Hi { get; set; }

        [XLSheetColumn(21, Header = "Lo")]
        public double Lo { get; set; }

        [XLSheetColumn(22, Header = "LoLo")]
        public double LoLo { get; set; }

        [XLSheetColumn(23, Header = "Минимум")]
        public double Minimum { get; set; }

        [XLSheetColumn(24, Header = "Максимум")]
        public double Maximum { get; set; }

        /// <summary>
        /// No XLSheetColumn here, so spreadsheet import leaves these sources as they are, while
        /// GetAllBindings still collects them.
        /// </summary>
        [Tag]
        public string HiHiSource { get; set; }

        [Tag]
        public string HiSource { get; set; }

        [Tag]
        public string LoSource { get; set; }

        [Tag]
        public string LoLoSource { get; set; }

        [Tag]
        public string MinimumSource { get; set; }

        [Tag]
        public string MaximumSource { get; set; }

        /// <summary>
        /// Формат вывода значения.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// По умолчанию уставки стоят на границах шкалы 0…100, т. е. тревог нет, пока их не настроят.
        /// </summary>
        protected ModelFormStateItem()
        {
            // Colors come from DefaultColors, and Minimum, Lo and LoLo keep 0. F0 is the .NET
            // fixed-point format with no decimals, so 42.7 shows as 43.
            NormalColor = DefaultColors.NormalColor;
            AlarmColor = DefaultColors.AlarmColor;
            DangerColor = DefaultColors.DangerColor;
            FailureColor = DefaultColors.FailureColor;
            InvalidColor = DefaultColors.InvalidColor;
            Maximum = 100;
            HiHi = 100;
            Hi = 100;
            Format = "F0";
        }

        public override void CopyTo(ModelFormItem item)
        {
            // Own settings are copied only into another state item, while base.CopyTo below runs
            // for any target.
            if (item is ModelFormStateItem stateItem)
            {
                stateItem.NormalColor = NormalColor;
                stateItem.AlarmColor = AlarmColor;
                stateItem.DangerColor = DangerColor;
                stateItem.FailureColor = FailureColor;
                stateItem.InvalidColor = InvalidColor;
                stateItem.HiHi = HiHi;
                stateItem.Hi = Hi;
                stateItem.Lo = Lo;
                stateItem.LoLo = LoLo;
                stateItem.Minimum = Minimum;
                stateItem.Maximum = Maximum;
                stateItem.HiHiSource = HiHiSource;
                stateItem.HiSource = HiSource;
                stateItem.LoSource = LoSource;
                stateItem.LoLoSource = LoLoSource;
                stateItem.MinimumSource = MinimumSource;
                stateItem.MaximumSource = MaximumSource;
                stateItem.Format = Format;
            }
            base.CopyTo(item);
        }
    }
}
