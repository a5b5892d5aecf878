using System.Windows;
using System.Windows.Media;

using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.TextLabel.ViewModel.Design
{
    /// <summary>
    /// Дизайнерский вид для Text Label
    /// </summary>
    public sealed class TextLabelViewModelDesign : BaseFormItemViewModel
    {
        /// <summary>
        /// Текст
        /// </summary>
        public string Text { get;  set; }

        
        /// <summary>
        /// Шрифт
        /// </summary>
        public FontFamily FontFamilyName { get;  set; }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public double FontSize { get;  set; }

        /// <summary>
        /// Жирность шрифта
        /// </summary>
        public FontWeight TextFontWeight { get;  set; }

        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public FontStyle TextFontStyle { get;  set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public TextLabelViewModelDesign()
        {
            // Fixed sample values so the label shows readable content in the designer. Nothing
            // here reads live data, so edits change only the design-time look.
            Text = "Text";
            FontFamilyName = new FontFamily("Times New Roman");
            FontSize = 12;
            TextFontWeight = FontWeights.Normal;
            TextFontStyle = FontStyles.Normal;

            // The sample size is 150 x 150. ItemWidth, ItemHeight and ItemColor belong to the base
            // class and are only given starting values here.
            ItemWidth = 150;
            ItemHeight = 150;

            ItemColor = Colors.Gray;
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This is a fixed caption that ignores Text, so every instance shows the same name
            // wherever ToString is used.
            return "Text Label";
        }


    }
}
