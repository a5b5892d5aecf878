/*
 * View model for the date/time label. It forwards every display property to a DateTimeLabelItem
 * with a change notification, and it holds CurrentTime itself rather than in the model.
 * IsLocalSystemTime picks the source of CurrentTime: when true, the shared one-second pulse timer
 * sets it, which happens only in the viewer; when false, each main-binding read is parsed as a
 * date and time. Font properties convert between WPF font types and the strings the model stores.
 */
using Shared.FontOptions;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DataAccess.Service;
using Trainer.CustomEventArgs;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.DateTimeLabel.ViewModel
{
    public sealed class DateTimeLabelViewModel : FormItemViewModel
    {
        private readonly DateTimeLabelItem _model;
        /// <summary>
        /// Stays at DateTime.MinValue until the first timer pulse or the first successfully parsed
        /// read; ResetState puts it back to that value.
        /// </summary>
        private DateTime _currentTime = DateTime.MinValue;

        public DateTime CurrentTime
        {
            get => _currentTime;
            set { _currentTime = value; OnPropertyChanged(nameof(CurrentTime)); }
        }

        #region Binding Properties

        public string ForegroundColor
        {
            get => _model.ForegroundColor;
            set { _model.ForegroundColor = value; OnPropertyChanged(nameof(ForegroundColor)); }
        }

        public string BackgroundColor
        {
            get => _model.BackgroundColor;
            set { _model.BackgroundColor = value; OnPropertyChanged(nameof(BackgroundColor)); }
        }

        public string DateTimeFormat
        {
            get => _model.DateTimeFormat;
            set { _model.DateTimeFormat = value; OnPropertyChanged(nameof(DateTimeFormat)); }
        }

        public bool IsLocalSystemTime
        {
            get => _model.IsLocalSystemTime;
            set { _model.IsLocalSystemTime = value; OnPropertyChanged(nameof(IsLocalSystemTime)); }
        }

        public System.Windows.TextAlignment TextLabelAlignment
        {
            get => _model.TextLabelAlignment;
            set { _model.TextLabelAlignment = value; OnPropertyChanged(nameof(TextLabelAlignment)); }
        }

        public FontFamily FontFamilyName
        {
            // A new FontFamily is built from the stored name on every read; the setter stores the
            // family's ToString result.
            get => new FontFamily(_model.FontFamilyName);
            set { _model.FontFamilyName = value.ToString(); OnPropertyChanged(nameof(FontFamilyName)); }
        }

        public double FontSize
        {
            get => _model.FontSize;
            set { _model.FontSize = value; OnPropertyChanged(nameof(FontSize)); }
        }

        public FontWeight TextFontWeight
        {
            // The model stores the weight as a string, and FontHelper turns it back into a
            // FontWeight on each read; the setter writes the ToString form.
            get => FontHelper.GetFontWeight(_model.TextFontWeight);
            set { _model.TextFontWeight = value.ToString(); OnPropertyChanged(nameof(TextFontWeight)); }
        }

        public FontStyle TextFontStyle
        {
            // Same string round trip as TextFontWeight, applied to the font style.
            get => FontHelper.GetFontStyle(_model.TextFontStyle);
            set { _model.TextFontStyle = value.ToString(); OnPropertyChanged(nameof(TextFontStyle)); }
        }

        #endregion

        public DateTimeLabelViewModel(DateTimeLabelItem model) : base(model)
        {
            _model = model ?? throw new ArgumentNullException("DateTimeLabelViewModel argument model is null.");

            // WeakEventManager makes the shared timer hold this view model only weakly. Only the
            // viewer subscribes, so in other modes the pulse timer never sets CurrentTime.
            if (BaseViewModel.UsedInViewer)
                WeakEventManager<System.Timers.Timer, System.Timers.ElapsedEventArgs>
                    .AddHandler(BaseViewModel.OneSecondPulseTimer, nameof(System.Timers.Timer.Elapsed),
                    OneSecondPulseTimerHandler);
        }

        public override void ResetState()
        {
            // Base state is reset first, then the time returns to DateTime.MinValue.
            base.ResetState();

            CurrentTime = DateTime.MinValue;
        }

        #region Service IFormItem/IDataTemplateCopy Members

        public override BaseFormItemViewModel Copy()
        {
            return new DateTimeLabelViewModel(_model.Copy() as DateTimeLabelItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory of the form file is passed on, together with the item name.
            return ModelFormItem.New<DateTimeLabelItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }

        #endregion

        #region Event Handlers

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Reads are ignored while local system time is on. Otherwise the value is turned into
            // text and parsed by DateTime.TryParse with the current culture; text that does not
            // parse leaves CurrentTime unchanged.
            if (!IsLocalSystemTime && DateTime.TryParse(args.Value.ToString(), out DateTime dateTime))
                CurrentTime = dateTime;
        }

        private void OneSecondPulseTimerHandler(object sender, System.Timers.ElapsedEventArgs e)
        {
            // SignalTime is when the timer raised Elapsed, not when this handler runs. Pulses are
            // ignored while the label shows a bound time.
            if (IsLocalSystemTime)
                CurrentTime = e.SignalTime;
        }

        #endregion

    }
}
