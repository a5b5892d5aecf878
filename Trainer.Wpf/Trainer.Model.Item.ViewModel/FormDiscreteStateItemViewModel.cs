/*
 * Drives an item with up to five discrete states, each pairing a tag binding with a trigger code,
 * priority, colour and output value stored on the wrapped model. When a binding's value is read,
 * the handler set up in InitView writes it to the matching ItemValue property, and that setter
 * calls SetItemState. SetItemState picks the first state whose binding is set, whose value equals
 * its trigger code and which no active state outranks, then applies its colour and output value.
 * CanSetItemState supplies the priority check, and GetState supplies the per-index tuple that both
 * loops use.
 */
using System;
using System.Windows.Media;

using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;

using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.ViewModel
{
    /// <summary>
    /// Модель представления элемента с дискретными состояниями: когда значение привязки i равно Discrete i,
    /// элемент принимает цвет Color i и выходное значение Value i; из действующих состояний побеждает
    /// состояние с большим приоритетом.
    /// </summary>
    public class FormDiscreteStateItemViewModel : FormItemViewModel, IFormDiscreteStateItemViewModel
    {
        /// <summary>
        /// The model holds every configurable state field, and the properties below read and write
        /// it directly.
        /// </summary>
        protected readonly ModelFormDiscreteStateItem _modelDiscreteStateItem;
        /// <summary>
        /// These are the last values read from the five bindings; GetState reads these fields, not
        /// the properties.
        /// </summary>
        protected int _itemValue1;
        protected int _itemValue2;
        protected int _itemValue3;
        protected int _itemValue4;
        protected int _itemValue5;
        private double _outputValue;

        public FormDiscreteStateItemViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem) : base(modelDiscreteStateItem)
        {
            // A null model is rejected, and each binding then writes any edited source back to the
            // matching model field.
            _modelDiscreteStateItem = modelDiscreteStateItem ?? throw new ArgumentNullException(nameof(modelDiscreteStateItem));
            Binding1 = new TagBindingViewModel(_modelDiscreteStateItem.Source1).Subscribe(source => _modelDiscreteStateItem.Source1 = source);
            Binding2 = new TagBindingViewModel(_modelDiscreteStateItem.Source2).Subscribe(source => _modelDiscreteStateItem.Source2 = source);
            Binding3 = new TagBindingViewModel(_modelDiscreteStateItem.Source3).Subscribe(source => _modelDiscreteStateItem.Source3 = source);
            Binding4 = new TagBindingViewModel(_modelDiscreteStateItem.Source4).Subscribe(source => _modelDiscreteStateItem.Source4 = source);
            Binding5 = new TagBindingViewModel(_modelDiscreteStateItem.Source5).Subscribe(source => _modelDiscreteStateItem.Source5 = source);
        }

        public Color Color1 { get => _modelDiscreteStateItem.Color1; set { _modelDiscreteStateItem.Color1 = value; OnPropertyChanged(nameof(Color1)); } }
        /// <summary>
        /// Changing a trigger code, priority, colour or value here does not re-run SetItemState, so
        /// the shown state only updates on the next ItemValue assignment.
        /// </summary>
        public int Discrete1 { get => _modelDiscreteStateItem.Discrete1; set { _modelDiscreteStateItem.Discrete1 = value; OnPropertyChanged(nameof(Discrete1)); } }
        public int Priority1 { get => _modelDiscreteStateItem.Priority1; set { _modelDiscreteStateItem.Priority1 = value; OnPropertyChanged(nameof(Priority1)); } }
        public double Value1 { get => _modelDiscreteStateItem.Value1; set { _modelDiscreteStateItem.Value1 = value; OnPropertyChanged(nameof(Value1)); } }
        public TagBindingViewModel Binding1 { get; set; }

        public virtual int ItemValue1
        {
            get => _itemValue1;
            set
            {
                SetValue(ref _itemValue1, value, nameof(ItemValue1));
                // State selection runs after every assignment, whether or not SetValue saw a
                // change, and it receives the number of the state to try first.
                SetItemState(1);
            }
        }

        public Color Color2 { get => _modelDiscreteStateItem.Color2; set { _modelDiscreteStateItem.Color2 = value; OnPropertyChanged(nameof(Color2)); } }
        public int Discrete2 { get => _modelDiscreteStateItem.Discrete2; set { _modelDiscreteStateItem.Discrete2 = value; OnPropertyChanged(nameof(Discrete2)); } }
        public int Priority2 { get => _modelDiscreteStateItem.Priority2; set { _modelDiscreteStateItem.Priority2 = value; OnPropertyChanged(nameof(Priority2)); } }
        public double Value2 { get => _modelDiscreteStateItem.Value2; set { _modelDiscreteStateItem.Value2 = value; OnPropertyChanged(nameof(Value2)); } }
        public TagBindingViewModel Binding2 { get; set; }

        public virtual int ItemValue2
        {
            get => _itemValue2;
            set
            {
                SetValue(ref _itemValue2, value, nameof(ItemValue2));
                SetItemState(2);
            }
        }

        public Color Color3 { get => _modelDiscreteStateItem.Color3; set { _modelDiscreteStateItem.Color3 = value; OnPropertyChanged(nameof(Color3)); } }
        public int Discrete3 { get => _modelDiscreteStateItem.Discrete3; set { _modelDiscreteStateItem.Discrete3 = value; OnPropertyChanged(nameof(Discrete3)); } }
        public int Priority3 { get => _modelDiscreteStateItem.Priority3; set { _modelDiscreteStateItem.Priority3 = value; OnPropertyChanged(nameof(Priority3)); } }
        public double Value3 { get => _modelDiscreteStateItem.Value3; set { _modelDiscreteStateItem.Value3 = value; OnPropertyChanged(nameof(Value3)); } }
        public TagBindingViewModel Binding3 { get; set; }

        public virtual int ItemValue3
        {
            get => _itemValue3;
            set
            {
                SetValue(ref _itemValue3, value, nameof(ItemValue3));
                SetItemState(3);
            }
        }

        public Color Color4 { get => _modelDiscreteStateItem.Color4; set { _modelDiscreteStateItem.Color4 = value; OnPropertyChanged(nameof(Color4)); } }
        public int Discrete4 { get => _modelDiscreteStateItem.Discrete4; set { _modelDiscreteStateItem.Discrete4 = value; OnPropertyChanged(nameof(Discrete4)); } }
        public int Priority4 { get => _modelDiscreteStateItem.Priority4; set { _modelDiscreteStateItem.Priority4 = value; OnPropertyChanged(nameof(Priority4)); } }
        public double Value4 { get => _modelDiscreteStateItem.Value4; set { _modelDiscreteStateItem.Value4 = value; OnPropertyChanged(nameof(Value4)); } }
        public TagBindingViewModel Binding4 { get; set; }

        public virtual int ItemValue4
        {
            get => _itemValue4;
            set
            {
                SetValue(ref _itemValue4, value, nameof(ItemValue4));
                SetItemState(4);
            }
        }

        public Color Color5 { get => _modelDiscreteStateItem.Color5; set { _modelDiscreteStateItem.Color5 = value; OnPropertyChanged(nameof(Color5)); } }
        public int Discrete5 { get => _modelDiscreteStateItem.Discrete5; set { _modelDiscreteStateItem.Discrete5 = value; OnPropertyChanged(nameof(Discrete5)); } }
        public int Priority5 { get => _modelDiscreteStateItem.Priority5; set { _modelDiscreteStateItem.Priority5 = value; OnPropertyChanged(nameof(Priority5)); } }
        public double Value5 { get => _modelDiscreteStateItem.Value5; set { _modelDiscreteStateItem.Value5 = value; OnPropertyChanged(nameof(Value5)); } }
        public TagBindingViewModel Binding5 { get; set; }

        public virtual int ItemValue5
        {
            get => _itemValue5;
            set
            {
                SetValue(ref _itemValue5, value, nameof(ItemValue5));
                SetItemState(5);
            }
        }

        /// <summary>
        /// Выходное значение действующего состояния (например, угол поворота указателя).
        /// </summary>
        public double OutputValue
        {
            get => _outputValue;
            // Only SetItemState and InitEdit set this, so it keeps its last value whenever no
            // state qualifies.
            set => SetValue(ref _outputValue, value);
        }

        /// <summary>
        /// Можно ли установить состояние с приоритетом <paramref name="priority"/>: нет действующего состояния
        /// с большим приоритетом.
        /// </summary>
        protected bool CanSetItemState(int priority)
        {
            for (int i = 1; i <= 5; i++)
            {
                var state = GetState(i);
                // Only a strictly higher priority blocks, so states with equal priority never
                // block each other and the candidate never blocks itself. For example, an active
                // state at priority 3 blocks a candidate at priority 1 but not one at priority 3.
                if (state.Binding.IsSet && state.ItemValue == state.Discrete && state.Priority > priority)
                {
                    return false;
                }
            }
            // When no higher state is active, including when no binding is set, the candidate may
            // be shown.
            return true;
        }

        /// <summary>
        /// Подписывает привязки состояний на чтение (тренажёр).
        /// </summary>
        protected void InitView()
        {
            // Only bound states are registered for reading, so unbound ones keep their value and
            // can never become active. Each call adds another ValueReaded handler.
            if (Binding1.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(Binding1.CurrentBinding);
                // Read values are converted to int before they are compared with the trigger code.
                Binding1.ValueReaded += (sender, args) => ItemValue1 = args.ToInt();
            }
            if (Binding2.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(Binding2.CurrentBinding);
                Binding2.ValueReaded += (sender, args) => ItemValue2 = args.ToInt();
            }
            if (Binding3.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(Binding3.CurrentBinding);
                Binding3.ValueReaded += (sender, args) => ItemValue3 = args.ToInt();
            }
            if (Binding4.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(Binding4.CurrentBinding);
                Binding4.ValueReaded += (sender, args) => ItemValue4 = args.ToInt();
            }
            if (Binding5.IsSet)
            {
                ServiceContext.DataAccessProvider.AddReadBinding(Binding5.CurrentBinding);
                Binding5.ValueReaded += (sender, args) => ItemValue5 = args.ToInt();
            }
        }

        /// <summary>
        /// Показывает в редакторе первое состояние.
        /// </summary>
        protected void InitEdit()
        {
            // The editor shows state 1 whatever its binding or trigger code.
            ItemColor = Color1;
            OutputValue = Value1;
        }

        public override void ResetState()
        {
            base.ResetState();
            // The default colour is set before the values are zeroed, so any bound state whose
            // trigger code is 0 becomes active again through those setters and overrides it.
            // OutputValue changes only in that case.
            ItemColor = DefaultColors.DefaultColor;
            ItemValue1 = 0;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        /// <summary>
        /// Выбирает действующее состояние: сначала изменившееся, затем остальные по порядку.
        /// </summary>
        private void SetItemState(int changed)
        {
            // Pass n = 0 checks the changed state, and passes 1 to 5 then check every state in
            // index order, which checks the changed one a second time. Because the changed state
            // goes first, it wins a tie in priority: if states 2 and 4 are both active at priority
            // 5, a change to state 4 shows state 4. If no state qualifies, the colour and output
            // value keep whatever they were.
            for (int n = 0; n <= 5; n++)
            {
                int i = n == 0 ? changed : n;
                var state = GetState(i);
                // An outranked changed state falls through. For example, if state 3 at priority 1
                // turns active while state 1 at priority 3 is active, state 1 is shown when n
                // reaches 1.
                if (state.Binding.IsSet && state.ItemValue == state.Discrete && CanSetItemState(state.Priority))
                {
                    ItemColor = state.Color;
                    OutputValue = state.Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns one state's fields as a tuple; any index other than 1 to 4 falls to state 5, and
        /// callers pass only 1 to 5.
        /// </summary>
        private (TagBindingViewModel Binding, int ItemValue, int Discrete, int Priority, Color Color, double Value) GetState(int i) => i switch
        {
            1 => (Binding1, _itemValue1, Discrete1, Priority1, Color1, Value1),
            2 => (Binding2, _itemValue2, Discrete2, Priority2, Color2, Value2),
            3 => (Binding3, _itemValue3, Discrete3, Priority3, Color3, Value3),
            4 => (Binding4, _itemValue4, Discrete4, Priority4, Color4, Value4),
            _ => (Binding5, _itemValue5, Discrete5, Priority5, Color5, Value5),
        };
    }
}
