using System.Windows;
using System.Windows.Media;
using Trainer.Helpers;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ValueLabel.ViewModel.Design
{
    /// <summary>
    /// Представление модели элемента формы Индикатор значения
    /// </summary>
    public sealed class ValueLabelViewModelDesign : BaseFormStateItemViewModel
    {
        public string ValueString { get; }

        /// <summary>
        /// Значение
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Цвет величины
        /// </summary>
        public Color ValueColor { get; set; }

        /// <summary>
        /// Цвет величины в норме
        /// </summary>
        public Color ValueNormalColor { get; set; }

        /// <summary>
        /// Цвет величины при тревоге высокого приоритета
        /// </summary>
        public Color ValueAlarmColor { get; set; }

        /// <summary>
        /// Цвет величины при тревоге критического приоритета
        /// </summary>
        public Color ValueDangerColor { get; set; }

        /// <summary>
        /// Цвет величины при неисправности
        /// </summary>
        public Color ValueFailureColor { get; set; }

        /// <summary>
        /// Цвет величины в состоянии недействительно
        /// </summary>
        public Color ValueInvalidColor { get; set; }

        /// <summary>
        /// Текст при неисправности
        /// </summary>
        public string FailureText { get; set; }

        /// <summary>
        /// Семейство шрифта
        /// </summary>
        public FontFamily FontFamilyName { get; set; }

        /// <summary>
        /// Размер шрифта.
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Толщина шрифта.
        /// </summary>
        public FontWeight TextFontWeight { get; set; }

        /// <summary>
        /// Стиль шрифта.
        /// </summary>
        public FontStyle TextFontStyle { get; set; }

        /// <summary>
        /// Ограничить значение граничными значениями в случае неисправности
        /// </summary>
        public bool LimitValueInCaseFailure { get; set; }

        /// <summary>
        /// Design-time data with fixed defaults, so the label has sample content without a live
        /// model.
        /// </summary>
        public ValueLabelViewModelDesign()
        {
            ItemColor = Colors.Black;
            ValueColor = Colors.White;
            FontFamilyName = new FontFamily("Times New Roman");
            FontSize = 15;
            TextFontWeight = System.Windows.FontWeights.Normal;
            TextFontStyle = System.Windows.FontStyles.Normal;

            // The sample value comes from RandomValue, so the design preview can differ between
            // runs.
            Value = RandomValue.GetValue();
            Format = "F3";
            // ValueString is computed once here and is get-only, so later changes to Value or
            // Format do not update it. "F3" gives three decimals in the current culture, e.g. 12.5
            // becomes "12.500".
            ValueString = Value.ToString(Format);
            FailureText = "*****";

            ValueNormalColor = Colors.Black;
            ValueAlarmColor = Colors.Black;
            ValueDangerColor = Colors.White;
            ValueFailureColor = Colors.White;
            ValueInvalidColor = Colors.White;

            // The default item size is 66 by 23.
            ItemWidth = 66;
            ItemHeight = 23;
        }

        /// <summary>
        /// A fixed name is returned, whatever the property values are.
        /// </summary>
        public override string ToString()
        {
            return "Value Label";
        }
    }
}
