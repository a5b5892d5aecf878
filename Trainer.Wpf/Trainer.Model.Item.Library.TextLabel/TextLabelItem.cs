/*
 * Holds the persistent settings of a text label as XML-serializable values: the text and its
 * color, the font size, and the font family, weight and style as strings. The view model is
 * created lazily on first access and is excluded from serialization. Save writes the item to
 * FileName. Copy builds a new item from the label values and passes it to CopyTo.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.TextLabel.ViewModel;

namespace Trainer.Model.Item.Library.TextLabel
{
    /// <summary>
    /// Модель для Text Label
    /// </summary>
    [Serializable]
    public sealed class TextLabelItem : ModelFormItem
    {

        /// <summary>
        /// Текст
        /// </summary>
        [XLSheetColumn(14, Header = "Текст")]
        public string Text { get; set; }

        /// <summary>
        /// Цвет текста
        /// </summary>
        [XLSheetColumn(15, Header = "Цвет текста")]
        public Color TextColor { get; set; }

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
        /// Модель представления
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private IFormItemViewModel _viewModel;
        /// <summary>
        /// Marked XmlIgnore so the view model is never written into the saved XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The first read creates a TextLabelViewModel bound to this instance and caches it;
            // assigning null makes the next read create a fresh one.
            get { return _viewModel ?? (_viewModel = new TextLabelViewModel(this)); }
            set { _viewModel = value; }
        }

        /// <summary>
        /// Наименование представления
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string ItemName { get; } = "Text Label";


        /// <summary>
        /// Конструктор
        /// </summary>
        public TextLabelItem()
        {
            // The ItemName initializer has already run before the constructor body, so Name
            // becomes "Text Label".
            this.Name = ItemName;
            Text = "Text";
            TextColor = Colors.Black;
            FontFamilyName = "Times New Roman";
            FontSize = 12;
            // Weight and style are stored as their ToString names, the same form that the view
            // model's setters write.
            TextFontWeight = FontWeights.Normal.ToString();
            TextFontStyle = FontStyles.Normal.ToString();
        }


        #region Операции

        /// <summary>
        /// Сохранить в файле FileName
        /// </summary>
        public override void Save()
        {
            // With a null or empty FileName nothing is written; otherwise the item is serialized
            // with ModelFormItem given as the type.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        /// <summary>
        /// Создает копию текущей модели
        /// </summary>
        /// <returns></returns>
        public override ModelFormItem Copy()
        {
            // The initializer values replace the defaults that the parameterless constructor has
            // just set.
            var copy = new TextLabelItem()
            {
                Text = Text,
                TextColor = TextColor,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextFontWeight = TextFontWeight,
                TextFontStyle = TextFontStyle
            };

            // Label-specific values are set above; CopyTo is then applied to the same new object.
            this.CopyTo(copy);

            return copy;
        }

        #endregion Операции
    }
}
