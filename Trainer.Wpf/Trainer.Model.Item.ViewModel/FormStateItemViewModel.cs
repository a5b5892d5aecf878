/*
 * Turns an analog value into a display state and colour, and reports limit crossings to the alarm
 * storage. Processing classifies a value against the scale and the four limits, and the ItemState
 * setter maps the result to one of five configured colours. GenerateAlarmItem compares the new
 * state with the last one it reported, then raises or clears alarms. Limits and scale bounds live
 * on the wrapped model and, in the viewer, can be refreshed from their own tag bindings set up by
 * InitLimitBinding.
 */
using System;
using System.Windows.Media;

using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;

using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.ViewModel
{
    /// <summary>
    /// Модель представления аналогового элемента: значение основной привязки даёт состояние
    /// (норма, Hi/Lo — предупреждение, HiHi/LoLo — авария, вне шкалы — недостоверно), состоянию — цвет.
    /// Уставки и границы шкалы могут читаться из своих привязок.
    /// </summary>
    public class FormStateItemViewModel : FormItemViewModel, IFormStateItemViewModel
    {
        protected readonly ModelFormStateItem _modelStateItem;
        protected State _itemState;
        /// <summary>
        /// This is the last state passed to the alarm storage; because it starts at Normal, a first
        /// Normal reading changes nothing there.
        /// </summary>
        private State _alarmState = State.Normal;

        public FormStateItemViewModel(ModelFormStateItem modelStateItem) : base(modelStateItem)
        {
            _modelStateItem = modelStateItem ?? throw new ArgumentNullException(nameof(modelStateItem));
            // Each limit binding writes an edited source back to the model and, when reading,
            // feeds the matching limit property.
            HiHiBinding = InitLimitBinding(_modelStateItem.HiHiSource, source => _modelStateItem.HiHiSource = source, value => HiHi = value);
            HiBinding = InitLimitBinding(_modelStateItem.HiSource, source => _modelStateItem.HiSource = source, value => Hi = value);
            LoBinding = InitLimitBinding(_modelStateItem.LoSource, source => _modelStateItem.LoSource = source, value => Lo = value);
            LoLoBinding = InitLimitBinding(_modelStateItem.LoLoSource, source => _modelStateItem.LoLoSource = source, value => LoLo = value);
            MinimumBinding = InitLimitBinding(_modelStateItem.MinimumSource, source => _modelStateItem.MinimumSource = source, value => Minimum = value);
            MaximumBinding = InitLimitBinding(_modelStateItem.MaximumSource, source => _modelStateItem.MaximumSource = source, value => Maximum = value);
        }

        public Color NormalColor { get => _modelStateItem.NormalColor; set { _modelStateItem.NormalColor = value; OnPropertyChanged(nameof(NormalColor)); } }
        public Color AlarmColor { get => _modelStateItem.AlarmColor; set { _modelStateItem.AlarmColor = value; OnPropertyChanged(nameof(AlarmColor)); } }
        public Color DangerColor { get => _modelStateItem.DangerColor; set { _modelStateItem.DangerColor = value; OnPropertyChanged(nameof(DangerColor)); } }
        public Color FailureColor { get => _modelStateItem.FailureColor; set { _modelStateItem.FailureColor = value; OnPropertyChanged(nameof(FailureColor)); } }
        public Color InvalidColor { get => _modelStateItem.InvalidColor; set { _modelStateItem.InvalidColor = value; OnPropertyChanged(nameof(InvalidColor)); } }
        public double HiHi { get => _modelStateItem.HiHi; set { _modelStateItem.HiHi = value; OnPropertyChanged(nameof(HiHi)); } }
        public double Hi { get => _modelStateItem.Hi; set { _modelStateItem.Hi = value; OnPropertyChanged(nameof(Hi)); } }
        public double Lo { get => _modelStateItem.Lo; set { _modelStateItem.Lo = value; OnPropertyChanged(nameof(Lo)); } }
        public double LoLo { get => _modelStateItem.LoLo; set { _modelStateItem.LoLo = value; OnPropertyChanged(nameof(LoLo)); } }
        public double Minimum { get => _modelStateItem.Minimum; set { _modelStateItem.Minimum = value; OnPropertyChanged(nameof(Minimum)); } }
        public double Maximum { get => _modelStateItem.Maximum; set { _modelStateItem.Maximum = value; OnPropertyChanged(nameof(Maximum)); } }
        public TagBindingViewModel HiHiBinding { get; set; }
        public TagBindingViewModel HiBinding { get; set; }
        public TagBindingViewModel LoBinding { get; set; }
        public TagBindingViewModel LoLoBinding { get; set; }
        public TagBindingViewModel MinimumBinding { get; set; }
        public TagBindingViewModel MaximumBinding { get; set; }

        public virtual string Format
        {
            get => _modelStateItem.Format;
            set
            {
                _modelStateItem.Format = value;
                OnPropertyChanged(nameof(Format));
            }
        }

        public virtual State ItemState
        {
            get => _itemState;
            set
            {
                SetValue(ref _itemState, value);
                // Unknown and any other unlisted state fall to the default colour; Hi and Lo share
                // one colour, as do HiHi and LoLo.
                ItemColor = _itemState switch
                {
                    State.Normal => NormalColor,
                    State.Hi or State.Lo => AlarmColor,
                    State.HiHi or State.LoLo => DangerColor,
                    State.Failure => FailureColor,
                    State.Invalid => InvalidColor,
                    _ => DefaultColors.DefaultColor,
                };
            }
        }

        public override void ResetState()
        {
            base.ResetState();
            // The alarm memory is reset to Normal before the state becomes Unknown, so the next
            // alarm state seen is reported again.
            _alarmState = State.Normal;
            ItemState = State.Unknown;
        }

        /// <summary>
        /// Состояние по значению: вне шкалы — недостоверно, выше HiHi/Hi и ниже LoLo/Lo — тревоги.
        /// </summary>
        protected State Processing(double value)
        {
            // This is checked first because NaN fails every comparison below and would otherwise
            // come out Normal.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return State.Failure;
            }
            // Scale bounds are inclusive and are checked before the limits. With Minimum 0,
            // Maximum 100, LoLo 10, Lo 20, Hi 80 and HiHi 90, a value of 101 gives Invalid, 95
            // gives HiHi, 90 and 85 give Hi, 50 gives Normal, 15 gives Lo and 5 gives LoLo.
            if (value < Minimum || value > Maximum)
            {
                return State.Invalid;
            }
            // Limits are strict and high limits are tested before low ones, so a value equal to a
            // limit stays in the milder state, and overlapping high and low limits resolve to the
            // high state.
            if (value > HiHi)
            {
                return State.HiHi;
            }
            if (value > Hi)
            {
                return State.Hi;
            }
            if (value < LoLo)
            {
                return State.LoLo;
            }
            return value < Lo ? State.Lo : State.Normal;
        }

        /// <summary>
        /// При смене состояния передаёт в хранилище тревог новую тревогу (Hi, HiHi, Lo, LoLo)
        /// или снимает активные тревоги элемента при возврате в норму.
        /// </summary>
        /// <param name="value">Значение, вызвавшее смену.</param>
        /// <param name="ticks">Время чтения значения.</param>
        /// <param name="state">Новое состояние.</param>
        protected void GenerateAlarmItem(IComparable value, long ticks, State state)
        {
            // Nothing is reported outside the viewer, for an unnamed item, or when the state
            // matches the last one reported.
            if (!UsedInViewer || string.IsNullOrEmpty(ItemFullName) || state == _alarmState)
            {
                return;
            }
            if (state == State.Normal)
            {
                _alarmState = state;
                // Returning to Normal clears both the High and Critical alarms for this item and
                // its main source.
                AlarmStorageContext.Storage.Inactive(ItemFullName, MainBinding.Source, AlarmPriority.High);
                AlarmStorageContext.Storage.Inactive(ItemFullName, MainBinding.Source, AlarmPriority.Critical);
                return;
            }
            AlarmCondition condition;
            switch (state)
            {
                case State.HiHi: condition = AlarmCondition.HH; break;
                case State.Hi: condition = AlarmCondition.HI; break;
                case State.Lo: condition = AlarmCondition.LO; break;
                case State.LoLo: condition = AlarmCondition.LL; break;
                // Failure, Invalid and Unknown return without updating the alarm memory, so going
                // Hi, then Invalid, then Hi again raises no second Hi alarm.
                default: return;
            }
            _alarmState = state;
            // The alarm is keyed by the item's full name and main source, and its Location is null
            // when the item has no parent.
            var alarm = new AlarmItem(true)
            {
                ItemFullName = ItemFullName,
                Source = MainBinding.Source,
                Location = Parent?.GetLocation(),
                TripTicks = ticks,
                State = AlarmState.Unacknowledged,
                Status = AlarmStatus.Active,
            };
            // HiHi and LoLo are always enabled, while Hi and Lo are enabled only when they lie
            // inside their outer limits; for example, Hi 90 with HiHi 90 gives HiEnabled false.
            // The message reads name, condition and trip value.
            AlarmStorageContext.Storage.AddChangeStateTo(condition, new BlankAlarmItem(alarm)
            {
                HiHiEnabled = true,
                HiEnabled = Hi < HiHi,
                LoEnabled = Lo > LoLo,
                LoLoEnabled = true,
                Name = Name,
                TripValue = value,
                Binding = MainBinding.CurrentBinding,
                MessageConfigure = (message, fields) => message.Message = $"{fields.Name}: {message.Condition} ({fields.TripValue})",
            });
        }

        /// <summary>
        /// Привязка уставки или границы: в тренажёре её значение читается в соответствующее свойство.
        /// </summary>
        private TagBindingViewModel InitLimitBinding(string source, Action<string> sourceChanged, Action<double> valueReaded)
        {
            TagBindingViewModel binding = new TagBindingViewModel(source).Subscribe(sourceChanged);
            // UsedInViewer is read while the constructor runs, so its value at that moment decides
            // whether limit tags are read. Unbound limits keep their stored values.
            if (UsedInViewer && binding.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(binding.CurrentBinding);
                // A read limit only updates the property; the item's state is not recomputed here.
                binding.ValueReaded += (sender, args) => valueReaded(args.ToDouble());
            }
            return binding;
        }
    }
}
