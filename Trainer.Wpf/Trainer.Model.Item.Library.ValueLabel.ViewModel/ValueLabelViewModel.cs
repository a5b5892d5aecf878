/*
 * Backs a read-only value indicator over a ValueLabelItem, mirroring the model through notifying
 * properties. It turns each value read from the main binding into a state, colours and display
 * text. MainBindingReadedHandler sets ItemState before Value, so the ValueString change raised by
 * Value is built for the new state. The ItemState setter picks the item and value colours for that
 * state. Unlike the input item, nothing here writes values back or registers a write binding.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Shared.FontOptions;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ValueLabel.ViewModel
{
    /// <summary>
    /// Представление модели элемента формы Индикатор значения
    /// </summary>
    public sealed class ValueLabelViewModel : FormStateItemViewModel
    {
        readonly ValueLabelItem _valueLabelItem;


        public string ValueString
        {
            get
            {
                // Normal and any state without a case below, such as Hi or LoLo, show the
                // formatted value, and Failure shows FailureText.
                switch (ItemState)
                {
                    case State.Normal:

                        return _valueLabelItem.Value.ToString(Format);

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

                return _valueLabelItem.Value.ToString(Format);
            }
        }

        /// <summary>
        /// Значение
        /// </summary>
        public double Value
        {
            get => _valueLabelItem.Value;
            set
            {
                _valueLabelItem.Value = value;
                // ValueString is raised too because its text is built from the value.
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueString");
            }
        }

        /// <summary>
        /// The ItemState setter fills this from the model's per-state colours; it is not stored in
        /// the model.
        /// </summary>
        private Color _valueColor = Colors.White;
        public Color ValueColor
        {
            get => _valueColor;
            set => SetValue(ref _valueColor, value);
        }

        public Color ValueNormalColor
        {
            get => _valueLabelItem.ValueNormalColor;
            set
            {
                _valueLabelItem.ValueNormalColor = value;
                OnPropertyChanged("ValueNormalColor");
            }
        }
        public Color ValueAlarmColor
        {
            get => _valueLabelItem.ValueAlarmColor;
            set
            {
                _valueLabelItem.ValueAlarmColor = value;
                OnPropertyChanged("ValueAlarmColor");
            }
        }
        public Color ValueDangerColor
        {
            get => _valueLabelItem.ValueDangerColor;
            set
            {
                _valueLabelItem.ValueDangerColor = value;
                OnPropertyChanged("ValueDangerColor");
            }
        }
        public Color ValueFailureColor
        {
            get => _valueLabelItem.ValueFailureColor;
            set
            {
                _valueLabelItem.ValueFailureColor = value;
                OnPropertyChanged("ValueFailureColor");
            }
        }
        public Color ValueInvalidColor
        {
            get => _valueLabelItem.ValueInvalidColor;
            set
            {
                _valueLabelItem.ValueInvalidColor = value;
                OnPropertyChanged("ValueInvalidColor");
            }
        }

        public override string Format
        {
            // Reads and writes the main binding's scale rather than the model. ValueString is
            // raised because the display depends on the format.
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
            get => _valueLabelItem.FailureText;
            set
            {
                _valueLabelItem.FailureText = value;
                OnPropertyChanged("FailureText");
            }
        }

        public FontFamily FontFamilyName
        {
            // Each read builds a new FontFamily from the stored name; the setter stores only its
            // string form.
            get => new FontFamily(_valueLabelItem.FontFamilyName);
            set
            {
                _valueLabelItem.FontFamilyName = value.ToString();
                OnPropertyChanged("FontFamilyName");
            }
        }

        /// <summary>
        /// Размер шрифта.
        /// </summary>
        public double FontSize
        {
            get => _valueLabelItem.FontSize;
            set
            {
                _valueLabelItem.FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// Толщина шрифта.
        /// </summary>
        public FontWeight TextFontWeight
        { 
            // The model keeps the weight as a string, and FontHelper converts it on each read.
            get => FontHelper.GetFontWeight(_valueLabelItem.TextFontWeight); 
            set
            {
                _valueLabelItem.TextFontWeight = value.ToString();
                OnPropertyChanged("TextFontWeight");
            }
        }

        /// <summary>
        /// Стиль шрифта.
        /// </summary>
        public FontStyle TextFontStyle
        {
            get => FontHelper.GetFontStyle(_valueLabelItem.TextFontStyle); 
            set
            {
                _valueLabelItem.TextFontStyle = value.ToString();
                OnPropertyChanged("TextFontStyle");
            }
        }            

        /// <summary>
        /// Ограничить значение граничными значениями в случае неисправности
        /// </summary>
        public bool LimitValueInCaseFailure
        {
            get => _valueLabelItem.LimitValueInCaseFailure;
            set
            {
                _valueLabelItem.LimitValueInCaseFailure = value;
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
        /// <param name="valueLabelItem"></param>
        public ValueLabelViewModel(ValueLabelItem valueLabelItem)
            : base(valueLabelItem)
        {
            // A null item is rejected, since every model-backed property reads through this field.
            _valueLabelItem = valueLabelItem ?? throw new ArgumentNullException("ValueLabelViewModel argument valueLabelItem is null.");

        }

        public override void ResetState()
        {
            base.ResetState();

            // Goes through the Value setter so that Value and ValueString both raise change
            // notifications.
            Value = 0;
        }

        /// <summary>
        /// Копировать элемент
        /// </summary>
        /// <returns></returns>
        public override BaseFormItemViewModel Copy()
        {
            // Wraps a fresh copy of the model, so the original and the copy do not share a
            // ValueLabelItem.
            return new ValueLabelViewModel(_valueLabelItem.Copy() as ValueLabelItem);
        }

        /// <summary>
        /// Создать новый элемент этого ViewModel
        /// </summary>
        /// <param name="formFileName"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // The new item is created in the folder that holds the form file, under the given
            // name.
            return ModelFormItem.New<ValueLabelItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            // Returns the fixed item name of the model, not the Name it carries.
            return _valueLabelItem.ItemName;
        }

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            double value = args.ToDouble();
            // State comes first because the Value setter raises ValueString, which reads
            // ItemState; this order keeps the text in step with the new state.
            ItemState = Processing(value);
            Value = value;
        }
    }
}
