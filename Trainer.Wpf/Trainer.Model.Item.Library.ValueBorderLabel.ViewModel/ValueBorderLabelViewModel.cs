/*
 * Presents a ValueBorderLabelItem as an analog value display. The main value is turned into text
 * according to the item state, the failure settings and the format held on the main binding's
 * scale. A second, colored border is switched between an On and an Off color and thickness. In the
 * editor a test switch drives it, while in the viewer a separate tag binding does, read through
 * the data access provider. The current border color and thickness live only in this view model,
 * not in the model. In the viewer, a shared pulse timer also drives the alarm border. Mouse
 * commands open the setpoints form or start dragging a trend item.
 */
using System;

using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.ViewModel;

using DataAccess.Service;

using WelraDor.CurrentTrends.Component.Wpf;
using Shared.FontOptions;
using Trainer.CustomEventArgs;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.ValueBorderLabel.ViewModel
{
    /// <summary>
    /// Модель представления для Value Border Label
    /// </summary>
    public sealed class ValueBorderLabelViewModel : FormStateItemViewModel
    {
        /// <summary>
        /// Модель
        /// </summary>
        private readonly ValueBorderLabelItem _valueLabelItem;

        #region Bind-свойства

        /// <summary>
        /// Строковое представление текущего значения
        /// </summary>
        public string ValueString
        {
            get
            {
                // The displayed text depends on ItemState, which the main binding handler sets
                // before it assigns Value, so each Value change reformats the text under the new
                // state.
                switch (ItemState)
                {
                    case State.Normal:
                        return _valueLabelItem.Value.ToString(Format);

                    case State.Failure:
                        // With limiting on, an out-of-range value shows the nearer limit instead
                        // of the failure text. Example: Minimum 0, Maximum 100, Value 120, Format
                        // "F3" gives "100.000"; Value 50 gives "50.000".
                        if (LimitValueInCaseFailure)
                        {
                            if (Value > Maximum)
                                return Maximum.ToString(Format);

                            if (Value < Minimum)
                                return Minimum.ToString(Format);

                            return _valueLabelItem.Value.ToString(Format);
                        }
                        // With limiting off, any failure shows FailureText, "*****" by default.
                        return FailureText;

                    case State.Invalid:
                        return FailureText;

                    // States other than Normal, Failure and Invalid show the plain formatted
                    // value.
                    default:
                        return _valueLabelItem.Value.ToString(Format);
                }
            }
        }

        /// <summary>
        /// Единица измерения значения
        /// </summary>
        public string MeasureUnit
        {
            get
            {
                // The unit is shown only when the main binding is checked and has a scale;
                // otherwise the result is an empty string.
                if (MainBinding.IsChecked && MainBinding.Scale != null)
                {
                    return MainBinding.Scale.MeasureUnit;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Значение
        /// </summary>
        public double Value
        {
            get
            {
                return _valueLabelItem.Value;
            }
            set
            {
                // The value is stored in the model, so Copy and Save carry it.
                _valueLabelItem.Value = value;

                // ValueString is a computed property with no setter, so it must be announced here
                // for bound text to refresh.
                OnPropertyChanged(nameof(Value));
                // Обновление строкового представления
                OnPropertyChanged(nameof(ValueString));
            }
        }

        /// <summary>
        /// Цвет значения
        /// </summary>
        public Color ValueColor
        {
            get
            {
                return _valueLabelItem.ValueColor;
            }
            set
            {
                _valueLabelItem.ValueColor = value;

                OnPropertyChanged(nameof(ValueColor));
            }
        }

        /// <summary>
        /// Цвет фона
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return _valueLabelItem.BackgroundColor;
            }
            set
            {
                _valueLabelItem.BackgroundColor = value;

                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        /// <summary>
        /// Формат
        /// </summary>
        public override string Format
        {
            // The format lives on the main binding's scale, not in the model, so all users of that
            // scale share it.
            get
            {
                return MainBinding.Scale.Format;
            }
            set
            {
                MainBinding.Scale.Format = value;

                // ValueString is re-announced because the same number renders differently under a
                // new format, e.g. 3.14159 as "3.142" with "F3".
                OnPropertyChanged(nameof(Format));
                // Обновление строкового представления
                OnPropertyChanged(nameof(ValueString));
            }
        }

        /// <summary>
        /// Текст при неисправности
        /// </summary>
        public string FailureText
        {
            get { return _valueLabelItem.FailureText; }
            set
            {
                _valueLabelItem.FailureText = value;

                OnPropertyChanged(nameof(FailureText));
            }
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public FontFamily FontFamilyName
        {
            get
            {
                // A new FontFamily is built from the stored name on each read.
                return new FontFamily(_valueLabelItem.FontFamilyName);
            }
            set
            {
                // FontFamily.ToString yields the family name source, which the getter feeds back
                // into the constructor.
                _valueLabelItem.FontFamilyName = value.ToString();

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
                return _valueLabelItem.FontSize;
            }
            set
            {
                _valueLabelItem.FontSize = value;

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
                // FontHelper parses the stored text, e.g. "Normal", back into a FontWeight.
                return FontHelper.GetFontWeight(_valueLabelItem.TextFontWeight);
            }
            set
            {
                // FontWeight.ToString gives the name form, e.g. "Bold", which is what the model
                // stores.
                _valueLabelItem.TextFontWeight = value.ToString();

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
                // The style is parsed back from text the same way as the weight.
                return FontHelper.GetFontStyle(_valueLabelItem.TextFontStyle);
            }
            set
            {
                _valueLabelItem.TextFontStyle = value.ToString();

                OnPropertyChanged(nameof(TextFontStyle));
            }
        }

        /// <summary>
        /// Признак - следует ограничивать значения при неисправности
        /// </summary>
        public bool LimitValueInCaseFailure
        {
            get { return _valueLabelItem.LimitValueInCaseFailure; }
            set
            {
                _valueLabelItem.LimitValueInCaseFailure = value;

                OnPropertyChanged(nameof(LimitValueInCaseFailure));
            }
        }


        /// <summary>
        /// Имя формы изменения уставок
        /// </summary>
        public string SetpointsFormName
        {
            get
            {
                return _valueLabelItem.SetpointsFormName;
            }
            set
            {
                _valueLabelItem.SetpointsFormName = value;

                OnPropertyChanged(nameof(SetpointsFormName));
            }
        }


        /// <summary>
        /// Условный символ устройства
        /// </summary>
        public string DeviceSymbol
        {
            get { return _valueLabelItem.DeviceSymbol; }
            set
            {
                _valueLabelItem.DeviceSymbol = value;

                OnPropertyChanged(nameof(DeviceSymbol));
            }
        }

        /// <summary>
        /// Цвет условного символа устройства
        /// </summary>
        public Color DeviceSymbolColor
        {
            get { return _valueLabelItem.DeviceSymbolColor; }
            set
            {
                _valueLabelItem.DeviceSymbolColor = value;

                OnPropertyChanged(nameof(DeviceSymbolColor));
            }
        }

        /// <summary>
        /// Ширина части, на которой размещается условный символ устройства
        /// </summary>
        public double DeviceSymbolPartWidth
        {
            get { return _valueLabelItem.DeviceSymbolPartWidth;}
            set
            {
                _valueLabelItem.DeviceSymbolPartWidth = value;

                OnPropertyChanged(nameof(DeviceSymbolPartWidth));
            }
        }

        /// <summary>
        /// Ширина части, на которой размещается значение
        /// </summary>
        public double ValuePartWidth
        {
            get {return _valueLabelItem.ValuePartWidth; }
            set
            {
                _valueLabelItem.ValuePartWidth = value;

                OnPropertyChanged(nameof(ValuePartWidth));
            }
        }


        /// <summary>
        /// Текущий цвет рамки
        /// </summary>
        public Color CurrentBorderColor
        {
            // Backed by a field of this view model, not the model, so the current color is neither
            // saved nor copied.
            get { return _currentBorderColor; }
            set
            {
                _currentBorderColor = value;

                OnPropertyChanged(nameof(CurrentBorderColor));
            }
        }

        /// <summary>
        /// Цвет цветной рамки в состоянии Off
        /// </summary>
        public Color OffBorderColor
        {
            get { return _valueLabelItem.OffBorderColor; }
            set
            {
                _valueLabelItem.OffBorderColor = value;
                OnPropertyChanged(nameof(OffBorderColor));
            }
        }

        /// <summary>
        /// Цвет цветной рамки в состоянии On
        /// </summary>
        public Color OnBorderColor
        {
            get { return _valueLabelItem.OnBorderColor; }
            set
            {
                _valueLabelItem.OnBorderColor = value;

                OnPropertyChanged(nameof(OnBorderColor));
            }
        }

        /// <summary>
        /// Привязка сигнала управления цветом рамки
        /// </summary>
        public TagBindingViewModel BorderColorBinding { get; set; }

        /// <summary>
        /// Сигнал цвета рамки
        /// </summary>
        public string BorderColorSource
        {
            // Changing this only updates the stored tag name; the read binding is set up once, in
            // the constructor.
            get { return _valueLabelItem.BorderColorSource; }
            set
            {
                _valueLabelItem.BorderColorSource = value;
                OnPropertyChanged(nameof(BorderColorSource));
            }
        }

        /// <summary>
        /// Условный сигнал контроля появления цветной рамки
        /// Не является частью модели представления
        /// </summary>
        private SwitchState _borderColorTestSwitch;

        /// <summary>
        /// The switch itself is not stored in the model. On selects the On color and thickness;
        /// every other state selects the Off pair.
        /// </summary>
        public SwitchState BorderColorTestSwitch
        {
            get { return _borderColorTestSwitch; }
            set
            {
                // The field is assigned before the branch so the comparison uses the new state.
                _borderColorTestSwitch = value;
                OnPropertyChanged(nameof(BorderColorTestSwitch));

                if (_borderColorTestSwitch == SwitchState.On)
                {
                    CurrentBorderColor = OnBorderColor;
                    CurrentBorderThickness = OnBorderThickness;
                }
                else
                {
                    CurrentBorderColor = OffBorderColor;
                    CurrentBorderThickness = OffBorderThickness;
                }
            }
        }

        /// <summary>
        /// Цвет по умолчанию
        /// </summary>
        private Color _currentBorderColor = DefaultColors.DefaultColor;


        /// <summary>
        /// Текущая толщина цветной рамки
        /// </summary>
        public double CurrentBorderThickness
        {
            get { return _currentBorderThickness; }
            set
            {
                _currentBorderThickness = value;

                OnPropertyChanged(nameof(CurrentBorderThickness));
            }
        }

        /// <summary>
        /// Толщина цветной рамки в состоянии On
        /// </summary>
        public double OnBorderThickness
        {
            get { return _valueLabelItem.OnBorderThickness; }
            set
            {
                _valueLabelItem.OnBorderThickness = value;
                OnPropertyChanged(nameof(OnBorderThickness));
            }
        }

        /// <summary>
        /// Толщина цветной рамки в состоянии Off
        /// </summary>
        public double OffBorderThickness
        {
              get { return _valueLabelItem.OffBorderThickness; }
            set
            {
                _valueLabelItem.OffBorderThickness = value;
                OnPropertyChanged(nameof(OffBorderThickness));
            }
        }
        /// <summary>
        /// Starts at 1.0 until the constructor copies OffBorderThickness into it.
        /// </summary>
        private double _currentBorderThickness = 1.0;


        /// <summary>
        /// Признак - это свойство цветовой рамки доступно
        /// </summary>
        public override bool BorderAttentionPropertyAvailable
        {
            // Always true for this item.
            get { return true; }
        }

        /// <summary>
        /// Признак - элемент может управляться
        /// </summary>
        public override bool IsPIDValue
        {
            // Always true for this item.
            get { return true; }
        }

        /// <summary>
        /// Признак - элемент отображения способен генерировать элементы аварийных сообщений
        /// </summary>
        public override bool CanAlarm
        {
            // Always true for this item.
            get { return true; }
        }

        #endregion Bind-свойства

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="valueLabelItem">Модель</param>
        /// <exception cref="ArgumentNullException">valueLabelItem == null</exception>
        public ValueBorderLabelViewModel(ValueBorderLabelItem valueLabelItem) : base(valueLabelItem)
        {
            // The base constructor has already run with the argument; a null model ends
            // construction here with ArgumentNullException.
            _valueLabelItem = valueLabelItem ??
                throw new ArgumentNullException(
                    @"ValueBorderLabelViewModel argument " + nameof(valueLabelItem) + @" is null.");

            // The binding starts from the tag name stored in the model; the callback given to
            // Subscribe writes any source it receives back through BorderColorSource, which
            // updates the model and raises a notification.
            BorderColorBinding =
                new TagBindingViewModel(BorderColorSource).Subscribe(source => { 
                    BorderColorSource = source;});

            // In the editor the alarm border is shown at once.
            if (!UsedInViewer)
            {
                ShowAlarmBorder = true;
            }

            // In the viewer, the pulse handler is attached through WeakEventManager, so the shared
            // timer holds only a weak reference to this view model.
            if (UsedInViewer)
            {
                // Переопределен для статуса "Мигание"
                // Создаем событие таймера импульсов на все элементы мнемосхемы
                WeakEventManager<Timer, ElapsedEventArgs>.AddHandler(PulseTimer, nameof(Timer.Elapsed),
                    PulseTimerHandler);
            }


            // Проверяем команду перехода на другую форму при клике мыши на элементе мнемосхемы
            if (CustomCommandType != CustomCommand.TransitionToForm)
            {
                // Создаем событие обработки обработчика события переключения формы
                if (_valueLabelItem.EventsBus.TransitionToFormEventHandler == null)
                    throw new InvalidOperationException(@"ValueBorderLabelViewModel TransitionToFormEventHandler is null");

                // Registration happens only when CustomCommandType is not TransitionToForm; the
                // check above throws InvalidOperationException if the event bus has no handler to
                // attach.
                WeakEventManager<FormItemViewModel, TransitionToFormEventArgs>.AddHandler(this, nameof(TransitionToFormEvent),
                    _valueLabelItem.EventsBus.TransitionToFormEventHandler);
            }

            // The colored border always starts in the Off state, whatever the test switch or tag
            // will later report.
            CurrentBorderColor = OffBorderColor;
            CurrentBorderThickness = OffBorderThickness;

            // A read binding is registered only in the viewer and only when a border tag is set.
            // The handler is attached right after it.
            if (UsedInViewer && !BorderColorBinding.IsNotSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(BorderColorBinding.CurrentBinding);

                BorderColorBinding.ValueReaded += BorderColorBindingReadedHandler;
            }

        }


        #region Операции



        /// <summary>
        /// Сброс состояния
        /// </summary>
        public override void ResetState()
        {
            // The base reset runs first, then the value returns to 0, which also refreshes
            // ValueString, and the border returns to its Off color and thickness.
            base.ResetState();

            Value = 0;
            CurrentBorderColor = OffBorderColor;
            CurrentBorderThickness = OffBorderThickness;
        }

        /// <summary>
        /// Создает копию текущей модели представления
        /// </summary>
        /// <returns></returns>
        public override BaseFormItemViewModel Copy()
        {
            // The model is cloned and a new view model is wrapped around it, so the copy gets its
            // own border binding and starts in the Off state.
            return new ValueBorderLabelViewModel(_valueLabelItem.Copy() as ValueBorderLabelItem);
        }

        /// <summary>
        /// Метод создает объект модели согласно представлению и возвращает его
        /// </summary>
        /// <param name="formFileName">Имя файла сохранения формы</param>
        /// <param name="itemName">Наименование элемента мнемосхемы</param>
        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of the form file name and the item name are passed on; the
            // model type is fixed to ValueBorderLabelItem.
            return ModelFormItem.New<ValueBorderLabelItem>(System.IO.Path.GetDirectoryName(formFileName), itemName);
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the model's ItemName, "Analog Value".
            return _valueLabelItem.ItemName;
        }


        #endregion Операции


        #region Обработчики событий

        /// <summary>
        /// Обработчик события таймера импульсов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void PulseTimerHandler(object sender, ElapsedEventArgs e)
        {
            // While AttentionValue is set, the alarm border follows Blink, so it shows and hides
            // with each pulse; otherwise it simply follows HasAlarm.
            if (AttentionValue)
            {
                ShowAlarmBorder = Blink ? true : false;
            }
            else
                ShowAlarmBorder = HasAlarm;
        }


        /// <summary>
        /// Обработчик возникновения события в дисплейном объекте чтения значения
        /// </summary>
        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Текущее значение величины
            var curValue = args.ToDouble();

            // Обработка полученного значения и получение состояния
            var state = Processing(curValue);

            // Сообщения
            GenerateAlarmItem(args.Value, args.Ticks, state);

            // Признак состояния элемента - определяется в родительском классе
            ItemState = state;

            // Value is assigned after ItemState, so the ValueString notification raised by its
            // setter renders under the new state.
            Value = curValue;
        }

        /// <summary>
        /// Обработчик события возникновения события в дисплейном объекте чтения значения
        /// BorderColorBinding
        /// </summary>
        private void BorderColorBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // The read value is compared as an integer: exactly 1 selects the On color and
            // thickness; 0 or any other number selects the Off pair.
            if (args.ToInt() == 1)
            {
                CurrentBorderColor = OnBorderColor;
                CurrentBorderThickness = OnBorderThickness;
            }
            else
            {
                CurrentBorderColor = OffBorderColor;
                CurrentBorderThickness = OffBorderThickness;
            }
        }

        /// <summary>
        /// Обработчик события - проверить возможность исполнения команды перехода на другую форму
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool CanExecuteTransitionToFormCommand(object parameter)
        {
            // The command parameter names the target. "SetpointsFormName" is enabled only when a
            // setpoints form name is set and listed in ProjectFormsNames. "TrendFormName", any
            // other string, or a non-string parameter disables the command.
            var formName = parameter as string;
            if (formName != null)
            {
                if (formName.Equals("SetpointsFormName"))
                {
                    return !string.IsNullOrEmpty(SetpointsFormName)
                           && ProjectFormsNames.Contains(SetpointsFormName);
                }

                if (formName.Equals("TrendFormName"))
                {
                    return false;
                }
            }

            return false;
        }


        /// <summary>
        /// Обработчик события - исполнить команду перехода на другую форму
        /// </summary>
        /// <param name="parameter"></param>
        protected override void ExecuteTransitionToFormCommand(object parameter)
        {
            // For "SetpointsFormName", the transition event is raised with the stored form name,
            // and only when that name is non-empty; every other parameter does nothing.
            var formName = parameter as string;
            if (formName != null)
            {
                if (formName.Equals("SetpointsFormName"))
                {
                    if (!string.IsNullOrEmpty(SetpointsFormName))
                        OnTransitionToFormEvent(SetpointsFormName);

                    return;
                }

                if (formName.Equals("TrendFormName"))
                {
                    return;
                }
            }
        }


        /// <summary>
        /// Обработчик события - элемент был "схвачен" мышью
        /// </summary>
        /// <param name="parameter"></param>
        protected override void ExecuteMouseMoveCommand(object parameter)
        {
            // In the viewer, pressing the left button while the mouse moves over the item starts a
            // drag of its trend item. In the editor, the base class handles the move.
            if (UsedInViewer)
            {
                var mouseEvent = parameter as MouseEventArgs;
                if (mouseEvent != null)
                {
                    if (mouseEvent.LeftButton == MouseButtonState.Pressed)
                    {
                        // With no trend item, no drag is started.
                        var varItem = GetTrendItem();
                        if (varItem != null)
                        {
                            // DragDrop.DoDragDrop does not return until the drop ends; only the
                            // Copy effect is offered.
                            DragDrop.DoDragDrop(mouseEvent.Source as DependencyObject, varItem, DragDropEffects.Copy);
                        }
                    }
                }
            }
            else
                base.ExecuteMouseMoveCommand(parameter);
        }

        #endregion Обработчики событий



    }
}
