using System;
using System.Windows;
using System.Windows.Media;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ValueBorderLabel.ViewModel;
using Trainer.Model.ViewModel;


namespace Trainer.Model.Item.Library.ValueBorderLabel
{

    /// <summary>
    /// Модель для Value Border Label
    /// </summary>
    [Serializable]
    public sealed class ValueBorderLabelItem : ModelFormStateItem
    {

        /// <summary>
        /// Текущая величина
        /// </summary>
        [XLSheetColumn(25, Header = "Величина")]
        public double Value { get; set; }

        /// <summary>
        /// Цвет величины
        /// </summary>
        [XLSheetColumn(26, Header = "Цвет величины")]
        public Color ValueColor { get; set; }

        /// <summary>
        /// Цвет фона
        /// </summary>
        [XLSheetColumn(27, Header = "Цвет фона")]
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Текст при неисправности
        /// </summary>
        [XLSheetColumn(28, Header = "Текст при неисправности")]
        public string FailureText { get; set; }

        /// <summary>
        /// Шрифт
        /// </summary>
        public string FontFamilyName { get; set; }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Жирность шрифта
        /// </summary>
        public string TextFontWeight { get; set; }
        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public string TextFontStyle { get; set; }


        /// <summary>
        /// Признак - следует ограничивать значения при неисправности
        /// </summary>
        [XLSheetColumn(29, Header = "Граничное значение при неисправности")]
        public bool LimitValueInCaseFailure { get; set; }


        /// <summary>
        /// Имя формы изменения уставок
        /// </summary>
        [XLSheetColumn(30, Header = "Форма изменения уставок")]
        public string SetpointsFormName { get; set; }

        /// <summary>
        /// Условный символ устройства
        /// </summary>
        [XLSheetColumn(31, Header = "DeviceSymbol")]
        public string DeviceSymbol { get; set; }

        /// <summary>
        /// Цвет условного символа устройства
        /// </summary>
        [XLSheetColumn(32, Header = "DeviceSymbolColor")]
        public Color DeviceSymbolColor { get; set; }

        /// <summary>
        /// [Bind-свойство]
        /// Ширина части, на которой размещается условный символ устройства
        /// </summary>
        public double DeviceSymbolPartWidth { get; set; }

        /// <summary>
        /// [Bind-свойство]
        /// Ширина части, на которой размещается значение
        /// </summary>
        public double ValuePartWidth { get; set; }

        /// <summary>
        /// Цвет рамки в состоянии Off
        /// </summary>
        [XLSheetColumn(33, Header = "Цвет рамки Off")]
        public Color OffBorderColor { get; set; }

        /// <summary>
        /// Цвет рамки в состоянии On
        /// </summary>
        [XLSheetColumn(34, Header = "Цвет рамки On")]
        public Color OnBorderColor { get; set; }

        /// <summary>
        /// Сигнал цвета рамки
        /// </summary>
        [XLSheetColumn(35, Header = "Привязка триггера цвета рамки")]
        [TagAttribute]
        public string BorderColorSource { get; set; }

        /// <summary>
        /// Толщина цветной рамки в состоянии On
        /// </summary>
        [XLSheetColumn(36, Header = "Толщина цветной рамки On")]
        public double OnBorderThickness { get; set; }

        /// <summary>
        /// Толщина цветной рамки в состоянии Off
        /// </summary>
        [XLSheetColumn(37, Header = "Толщина цветной рамки Off")]
        public double OffBorderThickness { get; set; }


        /// <summary>
        /// Модель представления
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private IFormItemViewModel _viewModel;
        /// <summary>
        /// The view model is left out of the saved XML and is rebuilt from this model when first
        /// read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The view model is created lazily on first read and then cached. Assigning null makes
            // the next read build a new one.
            get { return _viewModel ?? (_viewModel = new ValueBorderLabelViewModel(this)); }
            set { _viewModel = value; }
        }

        /// <summary>
        /// Наименование представления
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string ItemName { get; } = "Analog Value";


        /// <summary>
        /// Конструктор
        /// </summary>
        public ValueBorderLabelItem()
        {
            // This is the default size on the form, 66 wide and 23 high.
            ItemSize = new Size(66, 23);
            // Name defaults to "Analog Value", the ItemName, not the class name.
            Name = ItemName;
            Value = 0;
            // FailureText is shown in the Invalid state. It is shown in the Failure state only
            // when limiting is off.
            FailureText = "*****";
            // Limiting is on by default, so in the Failure state a value out of range shows the
            // nearest bound rather than FailureText.
            LimitValueInCaseFailure = true;
            DeviceSymbol = string.Empty;
            FontFamilyName = "Times New Roman";
            FontSize = 15;
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();
            ValueColor = Colors.Black;
            BackgroundColor = Colors.Gray;

            //Цвета
            NormalColor = DefaultColors.NormalColor;
            // Each state has its own color taken from DefaultColors. The state logic in the base
            // class picks among them.
            AlarmColor = DefaultColors.AlarmColor;
            DangerColor = DefaultColors.DangerColor;
            FailureColor = DefaultColors.FailureColor;
            InvalidColor = DefaultColors.InvalidColor;

            DeviceSymbolColor = Colors.Black;
            DeviceSymbolPartWidth = 30;
            ValuePartWidth = 90;
            OffBorderColor = Colors.Black;
            OnBorderColor = Colors.Yellow;
            // The On frame is 2 and the Off frame is 1, so an active border is visibly thicker.
            OnBorderThickness = 2;
            OffBorderThickness = 1;
        }


        #region Операции

        /// <summary>
        /// Сохранить в файле FileName
        /// </summary>
        public override void Save()
        {
            // Without a FileName, Save does nothing and reports nothing. The file is written with
            // ModelFormItem as the declared type.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        /// <summary>
        /// Создает копию текущей модели
        /// </summary>
        /// <returns></returns>
        public override ModelFormItem Copy()
        {
            // Every persisted property is listed by hand. A new property must be added here, or
            // copies will carry the constructor default instead.
            var copy = new ValueBorderLabelItem()
            {
                Value = Value,
                FailureText = FailureText,
                DeviceSymbol = DeviceSymbol,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextFontWeight = TextFontWeight,
                TextFontStyle = TextFontStyle,
                ValueColor = ValueColor,
                BackgroundColor = BackgroundColor,
                DeviceSymbolColor = DeviceSymbolColor,
                LimitValueInCaseFailure = LimitValueInCaseFailure,
                SetpointsFormName = SetpointsFormName,
                DeviceSymbolPartWidth = DeviceSymbolPartWidth,
                ValuePartWidth = ValuePartWidth,
                OffBorderColor = OffBorderColor,
                OnBorderColor = OnBorderColor,
                BorderColorSource = BorderColorSource,
                OnBorderThickness = OnBorderThickness,
                OffBorderThickness = OffBorderThickness
            };

            // Base state is copied after the initializer, so anything CopyTo assigns overrides the
            // values set above.
            CopyTo(copy);

            return copy;
        }

        #endregion Операции


    }
}
