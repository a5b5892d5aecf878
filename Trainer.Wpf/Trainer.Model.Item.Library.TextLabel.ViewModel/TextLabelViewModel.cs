/*
 * Wraps a TextLabelItem for WPF binding. Each bindable property reads and writes the model
 * directly and then raises a change notification, so the model holds the current values and the
 * view model keeps no copies of its own. Font family, weight and style are kept in the model as
 * strings and converted to and from WPF types on every access. Copy and NewItem produce new
 * models; Copy also wraps the clone in a new view model.
 */
using System;

using System.Windows;
using System.Windows.Media;

using Shared.FontOptions;

using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.TextLabel.ViewModel
{
    /// <summary>
    /// Модель представления для Text Label
    /// </summary>
    public sealed class TextLabelViewModel : FormItemViewModel
    {
        /// <summary>
        /// Модель
        /// </summary>
        private readonly TextLabelItem _textLabelItem;


        #region Bind-свойства

        /// <summary>
        /// Текст
        /// </summary>
        public string Text
        {
            get
            {
                return _textLabelItem.Text;
            }
            set
            {
                _textLabelItem.Text = value;

                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public override Color ItemColor
        {
            get
            {
                // The inherited ItemColor is overridden to read and write the model's TextColor,
                // so setting the item color changes the stored text color.
                return _textLabelItem.TextColor;
            }
            set
            {
                _textLabelItem.TextColor = value;

                OnPropertyChanged(nameof(ItemColor));
            }
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public FontFamily FontFamilyName
        {
            get
            {
                // A new FontFamily is built from the stored name on every read, so two reads give
                // different instances with the same family name.
                return new FontFamily(_textLabelItem.FontFamilyName);
            }
            set
            {
                // FontFamily.ToString yields the family name source, the same string the getter
                // passes back to the FontFamily constructor.
                _textLabelItem.FontFamilyName = value.ToString();

                OnPropertyChanged(nameof(FontFamilyName));
            }
        }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public double FontSize
        {
            get
            {
                return _textLabelItem.FontSize;
            }
            set
            {
                _textLabelItem.FontSize = value;

                OnPropertyChanged(nameof(FontSize));
            }
        }

        /// <summary>
        /// Жирность шрифта
        /// </summary>
        public FontWeight TextFontWeight
        {
            get
            {
                // The model keeps the weight as text such as "Normal"; FontHelper turns that text
                // back into a FontWeight.
                return FontHelper.GetFontWeight(_textLabelItem.TextFontWeight);
            }
            set
            {
                // FontWeight.ToString gives the name form, e.g. FontWeights.Bold is stored as
                // "Bold".
                _textLabelItem.TextFontWeight = value.ToString();

                OnPropertyChanged(nameof(TextFontWeight));
            }
        }
        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public FontStyle TextFontStyle
        {
            get
            {
                return FontHelper.GetFontStyle(_textLabelItem.TextFontStyle);
            }
            set
            {
                _textLabelItem.TextFontStyle = value.ToString();

                OnPropertyChanged(nameof(TextFontStyle));
            }
        }

        #endregion Bind-свойства


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="textLabelItem">Модель</param>
        /// <exception cref="ArgumentNullException">textLabelItem == null</exception>
        public TextLabelViewModel(TextLabelItem textLabelItem) : base(textLabelItem)
        {
            // The base constructor has already received the argument by the time this runs; a null
            // model ends construction with ArgumentNullException.
            _textLabelItem = textLabelItem ??
                            throw new ArgumentNullException(
                                @"TextLabelViewModel argument " + nameof(textLabelItem) + @" is null.");
        }


        #region Операции

        /// <summary>
        /// Создает копию текущей модели
        /// </summary>
        /// <returns></returns>
        public override BaseFormItemViewModel Copy()
        {
            // The model is cloned first and a new view model is built around the clone; if the
            // clone were not a TextLabelItem, the as cast would give null and the constructor
            // would throw.
            return new TextLabelViewModel(_textLabelItem.Copy() as TextLabelItem);
        }

        /// <summary>
        /// Метод создает объект модели согласно представлению и возвращает его
        /// </summary>
        /// <param name="formFileName">Имя файла сохранения формы</param>
        /// <param name="itemName">Наименование элемента мнемосхемы</param>
        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of the form file name is passed on, together with the item
            // name; the type of the new model is fixed to TextLabelItem.
            return ModelFormItem.New<TextLabelItem>(System.IO.Path.GetDirectoryName(formFileName), itemName);
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the model's ItemName, "Text Label", not the label's text.
            return _textLabelItem.ItemName;
        }

        #endregion Операции
    }
}
