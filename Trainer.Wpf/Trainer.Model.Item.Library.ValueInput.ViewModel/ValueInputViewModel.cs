/*
 * Backs an editable value indicator that reflects a ValueInputItem model through notifying
 * properties. It turns each value read from the main binding into a state, colours and display
 * text, and it writes user input back through the data access provider. Reads arrive in
 * MainBindingReadedHandler, which sets ItemState first and Value second, so the ValueString change
 * raised by Value is built for the new state. User input goes through SetInputValue, which parses
 * the text, clamps it to the scale and writes it to the binding. Most setters write straight to
 * the model and raise a change notification for the matching property.
 */
using DataAccess.Service;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Shared.FontOptions;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.ValueInput.ViewModel
{
    /// <summary>
    /// Представление модели элемента формы Индикатор значения
    /// </summary>
    public sealed class ValueInputViewModel : FormStateItemViewModel
    {
        readonly ValueInputItem _model;

        public string ValueString
        {
            get
            {
                // Display text depends on the state: Normal and the states without a case here,
                // such as Hi or LoLo, show the formatted value. Failure shows FailureText, and
                // Invalid depends on LimitValueInCaseFailure.
                switch (ItemState)
                {
                    case State.Normal:

                        return _model.Value.ToString(Format);

                    case State.Failure:
                        {
                            
                            return FailureText;
                        }

                    case State.Invalid:
                        {
                            // Если присутствует поддержка ограничения значения граничными значениями при неисправности
                            if (LimitValueInCaseFailure)
                            {
                                if (Value > Maximum)
                                    return Maximum.ToString(Format);

                                if (Value < Minimum)
                                    return Minimum.ToString(Format);

                                break;
                            }

                            return FailureText;
                        }
                }

                return _model.Value.ToString(Format);
            }
        }

        // Введенное значение
        private string _inputValueString = string.Empty;
        /// <summary>
        /// Holds the text of the input box; StartEdit in the view empties it before each edit.
        /// </summary>
        public string InputValueString
        {
            get => _inputValueString;
            set => SetValue(ref _inputValueString, value);
        }

        /// <summary>
        /// Значение
        /// </summary>
        public double Value
        {
            get => _model.Value;
            // Also raises ValueString, since the display text is built from the value.
            set
            {
                _model.Value = value;

                OnPropertyChanged("Value");
                OnPropertyChanged("ValueString");
            }
        }

        /// <summary>
        /// The ItemState setter fills this from the model's per-state colours; it is kept here and
        /// not in the model.
        /// </summary>
        private Color _valueColor = Colors.White;
        public Color ValueColor
        {
            get => _valueColor;
            set => SetValue(ref _valueColor, value);
        }

        public Color ValueNormalColor
        {
            get => _model.ValueNormalColor;
            set
            {
                _model.ValueNormalColor = value;
                OnPropertyChanged("ValueNormalColor");
            }
        }
        public Color ValueAlarmColor
        {
            get => _model.ValueAlarmColor;
            set
            {
                _model.ValueAlarmColor = value;
                OnPropertyChanged("ValueAlarmColor");
            }
        }
        public Color ValueDangerColor
        {
            get => _model.ValueDangerColor;
            set
            {
                _model.ValueDangerColor = value;
                OnPropertyChanged("ValueDangerColor");
            }
        }
        public Color ValueFailureColor
        {
            get => _model.ValueFailureColor;
            set
            {
                _model.ValueFailureColor = value;
                OnPropertyChanged("ValueFailureColor");
            }
        }
        public Color ValueInvalidColor
        {
            get => _model.ValueInvalidColor;
            set
            {
                _model.ValueInvalidColor = value;
                OnPropertyChanged("ValueInvalidColor");
            }
        }

        /// <summary>
        /// The format lives on the main binding's scale, not on the model, so setting it changes
        /// that scale. ValueString is raised because its text depends on the format.
        /// </summary>
        public override string Format
        {
            get => MainBinding.Scale.Format;
            set
            {
                MainBinding.Scale.Format = value;
                OnPropertyChanged("Format");
                OnPropertyChanged("ValueString");
            }
        }

        public string FailureText
        {
            get => _model.FailureText;
            set
            {
                _model.FailureText = value;
                OnPropertyChanged("FailureText");
            }
        }

        /// <summary>
        /// Семейство шрифта
        /// </summary>
        public FontFamily FontFamilyName
        {
            // A new FontFamily is built from the stored name on each read; the setter keeps only
            // its string form.
            get => new FontFamily(_model.FontFamilyName);
            set
            {
                _model.FontFamilyName = value.ToString();
                OnPropertyChanged("FontFamilyName");
            }
        }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public double FontSize
        {
            get => _model.FontSize;
            set
            {
                _model.FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// Толщина шрифта
        /// </summary>
        public FontWeight TextFontWeight
        {
            // Weight and style are stored as strings and converted back by FontHelper on each
            // read.
            get => FontHelper.GetFontWeight(_model.TextFontWeight);
            set
            {
                _model.TextFontWeight = value.ToString();
                OnPropertyChanged("TextFontWeight");
            }
        }

        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public FontStyle TextFontStyle
        {
            get => FontHelper.GetFontStyle(_model.TextFontStyle);
            set
            {
                _model.TextFontStyle = value.ToString();
                OnPropertyChanged("TextFontStyle");
            }
        }

        /// <summary>
        /// Ограничить значение граничными значениями в случае неисправности
        /// </summary>
        public bool LimitValueInCaseFailure
        {
            get => _model.LimitValueInCaseFailure;
            set
            {
                _model.LimitValueInCaseFailure = value;
                OnPropertyChanged("LimitValueInCaseFailure");
            }
        }

        public override State ItemState
        {
            get => _itemState;
            set
            {
                // Установить цвета в соответствии с состоянием
                SetValue(ref _itemState, value);

                switch (_itemState)
                {
                    case State.Normal:
                        ItemColor = NormalColor;
                        ValueColor = ValueNormalColor;
                        break;

                    case State.Hi:
                    case State.Lo:
                        ItemColor = AlarmColor;
                        ValueColor = ValueAlarmColor;
                        break;

                    case State.LoLo:
                    case State.HiHi:
                        ItemColor = DangerColor;
                        ValueColor = ValueDangerColor;
                        break;

                    case State.Failure:
                        ItemColor = FailureColor;
                        ValueColor = ValueFailureColor;
                        break;

                    case State.Invalid:
                        ItemColor = InvalidColor;
                        ValueColor = ValueInvalidColor;
                        break;

                    default:
                        ItemColor = Colors.Gray;
                        ValueColor = Colors.White;
                        break;
                }
            }
        }

        /// <summary>
        /// Признак использования редактора значений (PID) для элемента
        /// </summary>
        public override bool IsPIDValue => true;


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model"></param>
        public ValueInputViewModel(ValueInputItem model)
            : base(model)
        {
            // The model is required, since every model-backed property of this class reads through
            // _model.
            _model = model ?? throw new System.ArgumentNullException("ValueInputViewModel argument model is null.");


            // Registers the main binding for writes only when the item is used in the viewer and
            // the binding is set; otherwise no write binding is added here.
            if (UsedInViewer && MainBinding.IsSet)
                ServiceContext.DataAccessProvider.AddWriteBinding(MainBinding.CurrentBinding);
        }

        public override void ResetState()
        {
            base.ResetState();

            // Going through the Value setter raises ValueString too, so the display refreshes to
            // the zero value.
            Value = 0;
        }

        public override BaseFormItemViewModel Copy()
        {
            // The model is copied first and a new view model wraps the copy, so the original and
            // the copy do not share a model.
            return new ValueInputViewModel(_model.Copy() as ValueInputItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // The new item is created in the folder that holds the form file, under the given
            // name.
            return ModelFormItem.New<ValueInputItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }


        // Значение из строки в дабл для записи в бинд
        private double? ToDouble(string input)
        {
            // The decimal separator follows BaseViewModel's setting, the same one the view uses to
            // filter typing, so "3.5" parses under Dot and "3,5" under Comma.
            var numberFormat = new NumberFormatInfo
            {
                NumberDecimalSeparator = BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Dot ? "." : "," 
            };

            // Получить текст из напечатанной строки
            // Преобразовать в дабл
            try
            {
                // Parsed values are clamped to the main binding's scale: with Minimum 0 and
                // Maximum 100, "150" yields 100 and "-5" yields 0.
                double value = System.Convert.ToDouble(input, numberFormat);

                if (string.IsNullOrEmpty(Format))
                {
                    if (value > MainBinding.Scale.Maximum) return MainBinding.Scale.Maximum;
                    if (value < MainBinding.Scale.Minimum) return MainBinding.Scale.Minimum;
                    return value;
                }

                if (value > MainBinding.Scale.Maximum) return MainBinding.Scale.Maximum;
                if (value < MainBinding.Scale.Minimum) return MainBinding.Scale.Minimum;
                return value;
            }
            catch
            {
                // Ничего не делать
            }

            // Any parse failure, such as empty text or a lone minus sign, ends here and yields
            // null.
            return null;
        }

        public void SetInputValue(string input)
        {
            // Если запись корректно заданного значения прошла
            double? value = ToDouble(input);
            // Nothing is written when parsing failed or when no main binding is set. Value itself
            // is not changed by this method.
            if (value.HasValue)
            {
                // Запись значения в бинд отображаемого параметра
                if (MainBinding.IsSet)
                {
                    ServiceContext.DataAccessProvider.Write(MainBinding.CurrentBinding, value.Value);
                }
            }
        }

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // State must be set before Value because the Value setter raises ValueString, which
            // reads ItemState; the reverse order would build the text for the old state.
            double value = args.ToDouble();
            ItemState = Processing(value);
            Value = value;
        }
    }
}
