/*
 * Wraps one shared TagBinding for a property. SetSource looks the source up in TagBindingFactory,
 * falls back to GetOrAdd, makes sure the binding has a ValueScale and subscribes weakly to its
 * ValueReaded, which is then re-raised with this view model as sender. The Source setter re-runs
 * SetSource and then notifies every dependent property, after invoking the callback given to
 * Subscribe. Reading Value goes to the binding and writing goes to the data access provider. The
 * two static delegates, when assigned, enable the select and check commands.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DataAccess.Service;
using Shared.MvvmHelpers;
using Trainer.CustomEventArgs;

namespace DataAccess.CommonBinding.ViewModel
{
    /// <summary>
    /// Модель представления привязки свойства к переменной (тегу): общий <see cref="TagBinding"/> из
    /// <see cref="TagBindingFactory"/>, его шкала, значение и события чтения. В редакторе источник выбирается
    /// и проверяется на сервере данных.
    /// </summary>
    public class TagBindingViewModel : ViewModelBase
    {
        private string _source;
        private TagBinding _currentBinding;
        private ValueScaleViewModel _scale;
        private bool _isChecked;
        /// <summary>
        /// Single callback set by Subscribe; a later call replaces it, and Copy does not carry it
        /// over.
        /// </summary>
        private Action<string> _sourceChanged;

        /// <summary>
        /// Выбор переменной на источнике данных (задаётся редактором).
        /// </summary>
        public static Func<TagBinding> GetSourceBinding { get; set; }

        /// <summary>
        /// Проверка переменной на источнике данных (задаётся редактором).
        /// </summary>
        public static Func<CheckSourceAssets, Task<bool>> CheckDataAccessSourceRequestAsync { get; set; }

        /// <summary>
        /// Builds a new instance on every access, bound to the empty source string.
        /// </summary>
        public static TagBindingViewModel Empty => new TagBindingViewModel(string.Empty);

        public event EventHandler<ValueReadedEventArgs> ValueReaded;

        public TagBindingViewModel(string source)
        {
            SetSource(source);
            // Selecting is enabled only while GetSourceBinding is assigned. Checking also needs a
            // set binding. Both conditions are re-evaluated through ViewCommand's CommandManager
            // hookup.
            SelectSourceCommand = new ViewCommand(_ => ExecuteSelectSource(), _ => GetSourceBinding != null);
            CheckSourceCommand = new ViewCommand(async _ => await ExecuteCheckSourceAsync(), _ => IsSet && CheckDataAccessSourceRequestAsync != null);
        }

        public ICommand SelectSourceCommand { get; }
        public ICommand CheckSourceCommand { get; }

        /// <summary>
        /// Ограничивать значение шкалой при <see cref="SetClampValue"/>.
        /// </summary>
        public bool IsEnabledClampScale { get; init; }

        /// <summary>
        /// Ограничивать значение включёнными границами HiHi/LoLo при <see cref="SetClampValue"/>.
        /// </summary>
        public bool IsEnabledClampLimits { get; init; }

        public string Source
        {
            get => _source;
            set
            {
                // Same string: no re-subscription, no callback and no notifications.
                if (_source == value)
                {
                    return;
                }
                // SetSource changes the backing fields directly, including _isChecked, so the
                // notifications below are what refresh the view; the callback runs before them.
                SetSource(value);
                _sourceChanged?.Invoke(value);
                OnPropertyChanged(nameof(Source));
                OnPropertyChanged(nameof(IsSet));
                OnPropertyChanged(nameof(IsNotSet));
                OnPropertyChanged(nameof(Scale));
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public TagBinding CurrentBinding => _currentBinding;

        public bool IsSet => _currentBinding != null && _currentBinding.IsSet;

        public bool IsNotSet => !IsSet;

        /// <summary>
        /// Переменная известна источнику данных: найдена среди загруженных привязок или проверена на сервере.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            private set => SetValue(ref _isChecked, value);
        }

        public ValueScaleViewModel Scale => _scale;

        /// <summary>
        /// Текущее значение; присваивание записывает значение в источник данных.
        /// </summary>
        public IComparable Value
        {
            // Null until a binding exists. The setter below raises no Value change; that comes
            // only from CurrentBindingValueReaded.
            get => _currentBinding?.Value;
            set
            {
                if (IsSet)
                {
                    // The write goes through the provider, not to the binding's Value, and is
                    // skipped when no provider is registered.
                    ServiceContext.DataAccessProvider?.Write(_currentBinding, value);
                }
            }
        }

        public TagBindingViewModel Subscribe(Action<string> sourceChanged)
        {
            _sourceChanged = sourceChanged;
            return this;
        }

        public TagBindingViewModel Copy()
        {
            // Creates a fresh view model on the same source with the clamp flags copied;
            // ValueReaded handlers are not copied.
            return new TagBindingViewModel(_source)
            {
                IsEnabledClampScale = IsEnabledClampScale,
                IsEnabledClampLimits = IsEnabledClampLimits
            };
        }

        public int ToInt() => TagBinding.ToInt(Value);

        public double ToDouble() => TagBinding.ToDouble(Value);

        /// <summary>
        /// Задаёт значение привязки без записи в источник (предпросмотр в редакторе), ограничивая его шкалой
        /// и границами, если это включено.
        /// </summary>
        public void SetClampValue(double value)
        {
            if (!IsSet)
            {
                return;
            }
            var scale = _currentBinding.Scale;
            // A scale whose Maximum is not above Minimum is ignored. Example: scale 0..100 turns
            // 120 into 100.
            if (IsEnabledClampScale && scale != null && scale.Maximum > scale.Minimum)
            {
                value = Math.Min(Math.Max(value, scale.Minimum), scale.Maximum);
            }
            var limits = _currentBinding.Limits;
            if (IsEnabledClampLimits && limits != null)
            {
                // Limits are applied after the scale, HiHi before LoLo, so if LoLo exceeds HiHi
                // the LoLo bound wins. Example: HiHi 90 turns 100 into 90.
                if (limits.HiHiEnabled)
                {
                    value = Math.Min(value, limits.HiHi);
                }
                if (limits.LoLoEnabled)
                {
                    value = Math.Max(value, limits.LoLo);
                }
            }
            // Sets the binding value directly; unlike the Value setter, nothing is sent to the
            // data access provider.
            _currentBinding.Value = value;
        }

        private void SetSource(string source)
        {
            if (_currentBinding != null)
            {
                // Unsubscribes from the previous binding first; otherwise the old tag would keep
                // raising ValueReaded here.
                WeakEventManager<TagBinding, ValueReadedEventArgs>.RemoveHandler(_currentBinding, nameof(TagBinding.ValueReaded), CurrentBindingValueReaded);
            }
            _source = source;
            var known = TagBindingFactory.Get(source);
            // Checked only when the factory already knew the source; a binding obtained from
            // GetOrAdd starts unchecked.
            _isChecked = known != null;
            _currentBinding = known ?? TagBindingFactory.GetOrAdd(source);
            _scale = null;
            if (_currentBinding != null)
            {
                // The shared binding gets a scale if it has none, so Scale is non-null whenever
                // CurrentBinding is.
                _currentBinding.Scale ??= new ValueScale();
                _scale = new ValueScaleViewModel(_currentBinding.Scale);
                // Weak subscription: the shared binding does not keep this view model alive.
                WeakEventManager<TagBinding, ValueReadedEventArgs>.AddHandler(_currentBinding, nameof(TagBinding.ValueReaded), CurrentBindingValueReaded);
            }
        }

        private void CurrentBindingValueReaded(object sender, ValueReadedEventArgs args)
        {
            OnPropertyChanged(nameof(Value));
            ValueReaded?.Invoke(this, args);
        }

        private void ExecuteSelectSource()
        {
            var binding = GetSourceBinding();
            if (binding != null)
            {
                Source = binding.Source;
                // Set after Source, because the Source setter re-runs SetSource, which recomputes
                // the checked flag.
                IsChecked = true;
            }
        }

        private async Task ExecuteCheckSourceAsync()
        {
            // Overwrites the flag with the server's answer for the current Source.
            IsChecked = await CheckDataAccessSourceRequestAsync(new CheckSourceAssets { Source = Source });
        }
    }
}
