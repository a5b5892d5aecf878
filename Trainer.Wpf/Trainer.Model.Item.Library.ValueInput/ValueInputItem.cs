/*
 * Holds the stored settings of a value input form item: the current value, per-state value
 * colours, failure text, font settings and the limiting flag, with defaults set in the
 * constructor. It saves itself as XML and creates its ValueInputViewModel lazily on first access.
 * The view model is left out of both serialization and copies.
 */
using Shared.Other;
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ValueInput.ViewModel;

namespace Trainer.Model.Item.Library.ValueInput
{
    /// <summary>
    /// Элемент формы Индикатор значения
    /// </summary>
    [Serializable]
    public sealed class ValueInputItem : ModelFormStateItem
    {
        /// <summary>
        /// Serves as both the item name and the default Name set in the constructor.
        /// </summary>
        public const string DESCRIPTION = "Value Input";

        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

        /// <summary>
        /// Stays null until ViewModel is first read; XmlIgnore keeps it out of the saved XML.
        /// </summary>
        [XmlIgnore]
        private IFormItemViewModel _viewModel = null;

        /// <summary>
        /// Значение
        /// </summary>
        [XLSheetColumn(25, Header = "Величина")]
        public double Value { get; set; }

        /// <summary>
        /// XLSheetColumn gives each of these properties a column number and header, numbered 25 to
        /// 32 in this class.
        /// </summary>
        [XLSheetColumn(26, Header = "Цвет величины в норме")]
        public Color ValueNormalColor { get; set; }
        [XLSheetColumn(27, Header = "Цвет величины при тревоге высокого приоритета")]
        public Color ValueAlarmColor { get; set; }
        [XLSheetColumn(28, Header = "Цвет величины при тревоге критического приоритета")]
        public Color ValueDangerColor { get; set; }
        [XLSheetColumn(29, Header = "Цвет величины при неисправности")]
        public Color ValueFailureColor { get; set; }
        [XLSheetColumn(30, Header = "Цвет величины в состоянии недействительно")]
        public Color ValueInvalidColor { get; set; }

        /// <summary>
        /// Текст при неисправности
        /// </summary>
        [XLSheetColumn(31, Header = "Текст при неисправности")]
        public string FailureText { get; set; }

        /// <summary>
        /// Stored as a plain name string; the view model wraps it in a FontFamily.
        /// </summary>
        public string FontFamilyName { get; set; }

        /// <summary>
        /// Размер шрифта.
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Толщина шрифта.
        /// </summary>
        public string TextFontWeight { get; set; }

        /// <summary>
        /// Стиль шрифта.
        /// </summary>
        public string TextFontStyle { get; set; }

        /// <summary>
        /// Ограничить значение граничными значениями в случае неисправности
        /// </summary>
        [XLSheetColumn(32, Header = "Граничное значение при неисправности")]
        public bool LimitValueInCaseFailure { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The first read creates the view model with this item as its model. Later reads
            // return the same instance until the setter replaces it.
            get => _viewModel ?? (_viewModel = new ValueInputViewModel(this));
            set => _viewModel = value;
        }

        public ValueInputItem()
        {
            ItemSize = new System.Windows.Size(66, 23);
            Name = ItemName;
            Value = 0;
            FailureText = "*****";
            LimitValueInCaseFailure = true;
            FontFamilyName = "Arial";
            FontSize = 15;
            // Weight and style are kept as the string forms of the WPF Normal values, which
            // FontHelper converts back in the view model.
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();

            ValueNormalColor = Colors.Black;
            ValueAlarmColor = Colors.Black;
            ValueDangerColor = Colors.White;
            ValueFailureColor = Colors.White;
            ValueInvalidColor = Colors.White;
        }

        public override void Save()
        {
            // Without a file name nothing is saved; the serializer is given the ModelFormItem base
            // type rather than this class.
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
            }
        }

        public override ModelFormItem Copy()
        {
            // The clone's constructor first sets defaults, then the initializer overwrites them
            // with this item's values, and CopyTo carries over what the base class holds. The
            // cached view model is not copied, so the clone builds its own.
            ValueInputItem sourceClone = new ValueInputItem
            {
                Value = Value,
                FailureText = FailureText,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextFontWeight = TextFontWeight,
                TextFontStyle = TextFontStyle,

                ValueNormalColor = ValueNormalColor,
                ValueAlarmColor = ValueAlarmColor,
                ValueDangerColor = ValueDangerColor,
                ValueFailureColor = ValueFailureColor,
                ValueInvalidColor = ValueInvalidColor,
                LimitValueInCaseFailure = LimitValueInCaseFailure
            };

            CopyTo(sourceClone);

            return sourceClone;
        }
    }
}
