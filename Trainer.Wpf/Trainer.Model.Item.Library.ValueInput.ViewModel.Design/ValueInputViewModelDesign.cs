using System.Windows;
using System.Windows.Media;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.ValueInput.ViewModel.Design
{
    /// <summary>
    /// Дизайнерский вид для Value Input
    /// </summary>
    public sealed class ValueInputViewModelDesign : BaseFormStateItemViewModel
    {

        #region Bind-свойства

        /// <summary>
        /// Строковое представление текущего значения
        /// </summary>
        public string ValueString { get; } = string.Empty;

        /// <summary>
        /// Строковое представление устанавливаемого значения
        /// </summary>
        public string InputValueString { get; set; } = string.Empty;
        /// <summary>
        /// Значение
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// Текущий цвет величины
        /// </summary>
        public Color ValueColor { get; set; }
        /// <summary>
        /// Цвет нормального состояния
        /// </summary>
        public Color ValueNormalColor { get; set; }
        /// <summary>
        /// Цвет состояния Alarm
        /// </summary>
        public Color ValueAlarmColor { get; set; }
        /// <summary>
        /// Цвет состояния Danger
        /// </summary>
        public Color ValueDangerColor { get; set; }
        /// <summary>
        /// Цвет неисправности
        /// </summary>
        public Color ValueFailureColor { get; set; }
        /// <summary>
        /// Цвет недействительности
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
        /// Размер шрифта
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// Жирность шрифта
        /// </summary>
        public FontWeight TextFontWeight { get; set; }
        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public FontStyle TextFontStyle { get; set; }
        /// <summary>
        /// Признак - следует ограничивать значения при неисправности
        /// </summary>
        public bool LimitValueInCaseFailure { get; set; }

        #endregion Bind-свойства


        /// <summary>
        /// Конструктор
        /// </summary>
        public ValueInputViewModelDesign()
        {
            ItemColor = Colors.Black;

            // ValueColor is set directly and is not taken from the state colors below. Changing
            // ValueNormalColor alone leaves the sample text white.
            ValueColor = Colors.White;

            FontFamilyName = new FontFamily("Arial");
            FontSize = 15;
            TextFontWeight = FontWeights.Normal;
            TextFontStyle = FontStyles.Normal;
            // Format must come before ValueString is built. ValueString is get-only, so this value
            // replaces its empty initializer once and is not rebuilt when Value or Format change
            // later.
            Value = RandomValue.GetValue();
            Format = "F3";
            ValueString = Value.ToString(Format);

            InputValueString = string.Empty;

            FailureText = "*****";

            // Normal and Alarm share black, and Danger, Failure and Invalid share white. In this
            // sample only two text colors can appear across the five states.
            ValueNormalColor = Colors.Black;
            ValueAlarmColor = Colors.Black;
            ValueDangerColor = Colors.White;
            ValueFailureColor = Colors.White;
            ValueInvalidColor = Colors.White;

            ItemWidth = 66;
            ItemHeight = 23;
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This is a fixed caption for every instance, independent of the current value or
            // input text.
            return "Value Input";
        }

    }

}
