using System.Windows;
using System.Windows.Media;

using DataAccess.CommonBinding.ViewModel;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.ValueBorderLabel.ViewModel.Design
{
    /// <summary>
    /// Дизайнерский вид для Value Border Label
    /// </summary>
    public sealed class ValueBorderLabelViewModelDesign : BaseFormStateItemViewModel
    {
        #region Bind-свойства

        public bool ShowAlarmBorder { get; set; }

        public string ValueString { get; }

        public string MeasureUnit { get; }

        public double Value { get; set; }

        public Color ValueColor { get; set; }

        public Color BackgroundColor { get; set; }

        public double BorderThickness { get; set; }

        /// <summary>
        /// Текст при неисправности
        /// </summary>
        public string FailureText { get; set; }

        /// <summary>
        /// Шрифт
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

        /// <summary>
        /// Имя формы изменения уставок
        /// </summary>
        public string SetpointsFormName { get; set; }

        /// <summary>
        /// Условный символ устройства
        /// </summary>
        public string DeviceSymbol { get; set; }

        /// <summary>
        /// Цвет условного символа устройства
        /// </summary>
        public Color DeviceSymbolColor { get; set; }

        /// <summary>
        /// Ширина части, на которой размещается условный символ устройства
        /// </summary>
        public double DeviceSymbolPartWidth { get; set; }

        /// <summary>
        /// Ширина части, на которой размещается значение
        /// </summary>
        public double ValuePartWidth { get; set; }

        public Color CurrentBorderColor { get; set; }

        /// <summary>
        /// Цвет цветной рамки в состоянии Off
        /// </summary>
        public Color OffBorderColor { get; set; }

        /// <summary>
        /// Цвет цветной рамки в состоянии On
        /// </summary>
        public Color OnBorderColor { get; set; }
        
        /// <summary>
        /// Привязка сигнала управления цветом рамки
        /// </summary>
        public TagBindingViewModel BorderColorBinding { get; set; }

        public SwitchState BorderColorTestSwitch { get; set; }
        
        public double CurrentBorderThickness { get; set; }

        public double OnBorderThickness { get; set; }

        public double OffBorderThickness { get; set; }

        #endregion Bind-свойства


        /// <summary>
        /// Конструктор
        /// </summary>
        public ValueBorderLabelViewModelDesign()
        {

            FontFamilyName = new FontFamily("Times New Roman");
            FontSize = 15;
            TextFontWeight = FontWeights.Normal;
            TextFontStyle = FontStyles.Normal;
            // Format must be assigned before ValueString is built. ValueString is get-only, so it
            // is computed once here and does not follow later changes to Value or Format. "F3"
            // gives three decimals in the current culture, e.g. 12.5 becomes "12.500".
            Value = RandomValue.GetValue();
            Format = "F3";
            ValueString = Value.ToString(Format);

            FailureText = "*****";

            DeviceSymbol = "T";
            DeviceSymbolColor = Colors.Black;
            ValueColor = Colors.Black;
            BackgroundColor = Colors.Gray;
            BorderThickness = 2;

            ItemWidth = 66;
            ItemHeight = 23;

            ItemColor = Colors.Gray;

            ShowAlarmBorder = true;

            DeviceSymbolPartWidth = 30;
            ValuePartWidth = 90;
            OffBorderColor = Colors.Black;
            OnBorderColor = Colors.Yellow;
            // The border starts in the Off state, matching BorderColorTestSwitch below. Color is a
            // struct, so this copies the value. Changing OffBorderColor later does not change
            // CurrentBorderColor.
            CurrentBorderColor = OffBorderColor;

            BorderColorBinding = new TagBindingViewModel(string.Empty);
            BorderColorTestSwitch = SwitchState.Off;


            OnBorderThickness = 2;
            OffBorderThickness = 1;
            // This copies the Off thickness (1) as the starting value, so the sample border is
            // drawn thinner than the On thickness (2).
            CurrentBorderThickness = OffBorderThickness;

            // MeasureUnit is get-only, so this constructor is the only place it can be set. It
            // stays fixed for the life of the instance.
            MeasureUnit = "EU";
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This caption does not match the class name and is the same for every instance,
            // whatever Value or DeviceSymbol hold.
            return "Analog Value";
        }

    }

}
