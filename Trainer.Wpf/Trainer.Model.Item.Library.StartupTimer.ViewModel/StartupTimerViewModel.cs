/*
 * Drives a form timer that counts elapsed time while a controlling tag says to run, and exposes
 * the timer item's appearance settings. Most properties read and write straight through to the
 * StartupTimerItem and raise change notifications. In the viewer, the control tag's read events
 * start, pause or reset the count, and a shared one-second pulse recomputes the elapsed time and
 * writes it in seconds to the output tag. Both handlers change the same counting fields under one
 * lock.
 */
using System;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using Shared.FontOptions;
using Shared.TimePicker;
using Trainer.CustomEventArgs;
using Trainer.Model.Item.ViewModel;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.StartupTimer.ViewModel
{
    public sealed class StartupTimerViewModel : FormItemViewModel
    {
        #region Fields

        private readonly StartupTimerItem _startupTimer;
        /// <summary>
        /// Time gathered before the last pause; added to the span measured since _startTime.
        /// </summary>
        private TimeSpan _cumulativeTimeElapsed = TimeSpan.Zero;
        private TimeSpan _timeElapsed = TimeSpan.Zero;
        /// <summary>
        /// Moment of the latest start command; pulses signalled at or before it are ignored.
        /// </summary>
        private DateTime _startTime = DateTime.MinValue;
        /// <summary>
        /// True between a start command and the next reset or pause; pulses only count while it is
        /// set.
        /// </summary>
        private bool _started = false;
        /// <summary>
        /// Shared by the pulse and control handlers so a reset cannot interleave with an update of
        /// the same fields.
        /// </summary>
        private object _lockObject = new object();

        #endregion

        #region Properties

        public TimeSpan TimeElapsed
        {
            get => _timeElapsed;
            set
            {
                _timeElapsed = value;
                OnPropertyChanged(nameof(TimeElapsed));
            }
        }

        public TagBindingViewModel ControlBinding { get; set; }
        public TagBindingViewModel TimeElapsedBinding { get; set; }

        public string ControlSource
        {
            get => _startupTimer.ControlSource;
            set
            {
                _startupTimer.ControlSource = value;
                OnPropertyChanged(nameof(ControlSource));
            }
        }

        public string TimeElapsedSource
        {
            get => _startupTimer.TimeElapsedSource;
            set
            {
                _startupTimer.TimeElapsedSource = value;
                OnPropertyChanged(nameof(TimeElapsedSource));
            }
        }

        /// <summary>
        /// Холостой ход таймера для окружения Blend <see cref="TimeSpan.TimeSpan()"/>.
        /// </summary>	
        public TimeSpan TimeElapsedDemo
        {
            // Stored on the item as a tick count; for example 90 seconds is kept as 900,000,000
            // ticks and read back as 00:01:30.
            get => TimeSpan.FromTicks(_startupTimer.TimeElapsedDemo);
            set
            {
                _startupTimer.TimeElapsedDemo = value.Ticks;
                OnPropertyChanged(nameof(TimeElapsedDemo));
                // Also copies the value into TimeElapsed so the displayed time follows the demo
                // value while editing.
                TimeElapsed = value;
            }
        }

        /// <summary>
        /// Формат показываемого в таймере времени <see cref="TimePickerFormats"/>.
        /// </summary>	
        public TimePickerFormats TimeElapsedFormat
        {
            get => _startupTimer.TimeElapsedFormat;
            set
            {
                _startupTimer.TimeElapsedFormat = value;
                OnPropertyChanged(nameof(TimeElapsedFormat));
            }
        }

        /// <summary>
        /// Цвет времени отсчета.
        /// </summary>	
        public Color TimeElapsedColor
        {
            get => _startupTimer.TimeElapsedColor;
            set
            {
                _startupTimer.TimeElapsedColor = value;
                OnPropertyChanged(nameof(TimeElapsedColor));
            }
        }

        /// <summary>
        /// Цвет заливки компонента.
        /// </summary>	
        public Color BackgroundColor
        {
            get => _startupTimer.BackgroundColor;
            set
            {
                _startupTimer.BackgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        /// <summary>
        /// Цвет рамки.
        /// </summary>	
        public Color BorderColor
        {
            get => _startupTimer.BorderColor;
            set
            {
                _startupTimer.BorderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public double BorderThickness
        {
            get => _startupTimer.BorderThickness;
            set
            {
                _startupTimer.BorderThickness = value;
                OnPropertyChanged(nameof(BorderThickness));
            }
        }

        public FontFamily FontFamilyName
        {
            // A new FontFamily is built from the stored name on every read; the setter keeps only
            // its string form.
            get => new FontFamily(_startupTimer.FontFamilyName);
            set
            {
                _startupTimer.FontFamilyName = value.ToString();
                OnPropertyChanged(nameof(FontFamilyName));
            }
        }

        public double FontSize
        {
            get => _startupTimer.FontSize;
            set
            {
                _startupTimer.FontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        public FontWeight TextFontWeight
        {
            get => FontHelper.GetFontWeight(_startupTimer.TextFontWeight);
            set
            {
                _startupTimer.TextFontWeight = value.ToString();
                OnPropertyChanged(nameof(TextFontWeight));
            }
        }

        public FontStyle TextFontStyle
        {
            get => FontHelper.GetFontStyle(_startupTimer.TextFontStyle);
            set
            {
                _startupTimer.TextFontStyle = value.ToString();
                OnPropertyChanged(nameof(TextFontStyle));
            }
        }

        #endregion

        public StartupTimerViewModel(StartupTimerItem startupTimer) : base(startupTimer)
        {
            _startupTimer = startupTimer ?? throw new ArgumentNullException($"{nameof(StartupTimerViewModel)} argument {nameof(startupTimer)} is null.");

            // Starts from the demo value; in the viewer with a control tag it is reset to zero
            // below.
            TimeElapsed = this.TimeElapsedDemo;

            ControlBinding = new TagBindingViewModel(this.ControlSource).Subscribe(source => ControlSource = source);
            TimeElapsedBinding = new TagBindingViewModel(this.TimeElapsedSource).Subscribe(source => TimeElapsedSource = source);

            if (BaseViewModel.UsedInViewer)
            {
                if (ControlBinding.IsSet)
                {
                    TimeElapsed = TimeSpan.Zero;
                    // The control tag is registered for reading, and its read events drive the
                    // start, pause and reset logic.
                    ServiceContext.DataAccessProvider.AddReadBinding(ControlBinding.CurrentBinding);
                    ControlBinding.ValueReaded += ControlBindingReadedHandler;
                }

                if (TimeElapsedBinding.IsSet)
                {
                    // The elapsed tag is only registered for writing; this code only writes to it.
                    ServiceContext.DataAccessProvider.AddWriteBinding(TimeElapsedBinding.CurrentBinding);
                }
            }

            if (UsedInViewer && ControlBinding.IsSet)
            {
                // The weak subscription lets the shared pulse timer reference this view model
                // without keeping it alive; without a control tag no pulses are handled, so the
                // count stays still.
                WeakEventManager<System.Timers.Timer, ElapsedEventArgs>
                    .AddHandler(BaseViewModel.OneSecondPulseTimer, nameof(System.Timers.Timer.Elapsed), OneSecondPulseTimerHandler);
            }
        }

        private void WriteTimeElapsedToServer()
        {
            // Writes nothing when no elapsed tag is set; the value sent is total seconds as a
            // double, e.g. 1 min 5.5 s is sent as 65.5.
            if (!TimeElapsedBinding.IsNotSet)
            {
                ServiceContext.DataAccessProvider.Write(TimeElapsedBinding.CurrentBinding,
                    TimeElapsed.TotalSeconds);
            }
        }

        public override BaseFormItemViewModel Copy() => new StartupTimerViewModel(_startupTimer.Copy() as StartupTimerItem);

        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<StartupTimerItem>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _startupTimer.ItemName;

        #region Events handlers

        private void OneSecondPulseTimerHandler(object sender, ElapsedEventArgs e)
        {
            lock (_lockObject)
            {
                // Pulses before the start command or while stopped change nothing.
                if (_started && e.SignalTime > _startTime)
                {
                    // Example: started at 10:00:00 with 5 s already accumulated, a pulse signalled
                    // at 10:00:03 gives 3 + 5 = 8 s.
                    TimeElapsed = (e.SignalTime - _startTime) + _cumulativeTimeElapsed;
                    WriteTimeElapsedToServer();
                }
            }
        }

        private void ControlBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // The control value is read once, outside the lock; 0 resets, 1 starts, 2 pauses,
            // other values are ignored.
            var controlValue = args.ToInt();

            lock (_lockObject)
            {
                switch (controlValue)
                {
                    case 0:
                        // Reset: stops counting, clears both the shown and accumulated time, and
                        // writes 0 to the elapsed tag.
                        _started = false;
                        TimeElapsed = TimeSpan.Zero;
                        _cumulativeTimeElapsed = TimeSpan.Zero;
                        WriteTimeElapsedToServer();
                        break;

                    case 1:
                        // Start: records the start time; counting resumes from the accumulated
                        // time on the next pulse.
                        _startTime = DateTime.Now;
                        _started = true;
                        break;

                    case 2:
                        _started = false;
                        // Pause: the value from the last pulse becomes the base for the next
                        // start, so time between that pulse and the pause is not counted.
                        _cumulativeTimeElapsed = TimeElapsed;
                        WriteTimeElapsedToServer();
                        break;

                    default: return;
                }
            }
        }
                
        #endregion
    }
}
