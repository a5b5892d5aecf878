/*
 * Extends the value dialog with a percentage view of the value and step buttons. Value and
 * CurrentPercent are kept in step: setting either one recomputes the other between the binding
 * scale's Minimum..Maximum range and 0..100. Each writes the other's backing field directly, so
 * the two setters do not call each other back. Four step commands move CurrentPercent by fixed
 * signed amounts derived from the faceplate's maximum step, clamped to 0..100, and a slider
 * command disables those buttons.
 */
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.ViewModel;
using Shared.MvvmHelpers;
using Shared.Utils;
using System.Windows.Input;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public class OriginChangeValueViewModel : ChangeValueViewModel
    {
        #region Fields

        private double _currentPercent;
        /// <summary>
        /// Once true, all four step commands report that they cannot execute; in this class only
        /// SetValueSlider sets it.
        /// </summary>
        private bool _isDisabledButtons;

        #endregion

        #region Properties

        public string Header { get; }

        /// <summary>
        /// Uses the same near-equality check as the base, then derives CurrentPercent. The base
        /// constructor's Value assignment already runs this override.
        /// </summary>
        public override double Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (!CommonUtil.AreClose(_value, value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                    UpdateCurrentPercent();
                }
            }
        }
        public double CurrentPercent
        {
            get
            {
                return _currentPercent;
            }
            set
            {
                if (!CommonUtil.AreClose(_currentPercent, value))
                {
                    _currentPercent = value;
                    OnPropertyChanged("CurrentPercent");
                    // UpdateValue assigns _value, not Value, so this setter is not re-entered
                    // through UpdateCurrentPercent.
                    UpdateValue();
                }
            }
        }
        public bool IsDisabledButtons
        {
            get
            {
                return _isDisabledButtons;
            }
            set
            {
                _isDisabledButtons = value;
                OnPropertyChanged("IsDisabledButtons");
            }
        }
        public double LowLowPercentageStep { get; private set; }
        public double LowPercentageStep { get; private set; }
        public double HighPercentageStep { get; private set; }
        public double HighHighPercentageStep { get; private set; }

        public ICommand SetDirectLowLowCommand { get; private set; }
        public ICommand SetDirectLowCommand { get; private set; }
        public ICommand SetDirectHighCommand { get; private set; }
        public ICommand SetDirectHighHighCommand { get; private set; }
        public ICommand SetValueSliderCommand { get; private set; }

        #endregion

        #region Constructors

        public OriginChangeValueViewModel(string header, TagBindingViewModel valueChangedBinding, BaseControlProcessViewModel faceplate) : base(valueChangedBinding, faceplate)
        {
            Header = header;

            SetDirectLowLowCommand = new ViewCommand(SetDirectLowLow, CanSetDirectLowLow);
            SetDirectLowCommand = new ViewCommand(SetDirectLow, CanSetDirectLow);
            SetDirectHighCommand = new ViewCommand(SetDirectHigh, CanSetDirectHigh);
            SetDirectHighHighCommand = new ViewCommand(SetDirectHighHigh, CanSetDirectHighHigh);
            SetValueSliderCommand = new ViewCommand(SetValueSlider, CanSetValueSlider);

            // When the bound value is 0, the Value setter in the base constructor saw no change
            // from the default 0 and skipped UpdateCurrentPercent, so it is called here; for
            // nonzero values it has already run. Outside percentage panels a 0 value leaves
            // CurrentPercent at 0.
            if (faceplate.IsPercentageChangeValuePanel)
            {
                if (CommonUtil.AreClose(Value, 0))
                {
                    UpdateCurrentPercent();
                }
            }

            // Steps are symmetric. With a maximum step of 10, LowLow is -10, Low is -2, High is 2
            // and HighHigh is 10.
            LowLowPercentageStep = -faceplate.MaxPercentageStepInChangeValuePanel;
            LowPercentageStep = LowLowPercentageStep / 5;
            HighHighPercentageStep = faceplate.MaxPercentageStepInChangeValuePanel;
            HighPercentageStep = HighHighPercentageStep / 5;
        }

        #endregion

        private void UpdateCurrentPercent()
        {
            // Skipped when there is no scale or when Minimum and Maximum are close, which leaves
            // CurrentPercent unchanged for a degenerate range.
            if (ValueChangedBinding.Scale != null && !CommonUtil.AreClose(ValueChangedBinding.Scale.Maximum, ValueChangedBinding.Scale.Minimum))
            {
                _currentPercent = ValueScale.ToScale(Value, ValueChangedBinding.Scale.Minimum, ValueChangedBinding.Scale.Maximum, 0, 100);
                OnPropertyChanged("CurrentPercent");
            }
        }
        private void UpdateValue()
        {
            if (ValueChangedBinding.Scale != null && !CommonUtil.AreClose(ValueChangedBinding.Scale.Maximum, ValueChangedBinding.Scale.Minimum))
            {
                // Writes the field and raises Value itself, so Value's setter does not recompute
                // the percent.
                _value = ValueScale.ToScale(_currentPercent, 0, 100, ValueChangedBinding.Scale.Minimum, ValueChangedBinding.Scale.Maximum);
                OnPropertyChanged("Value");
            }
        }

        private void SetDirectLowLow(object parameter)
        {
            // Clamps at the bottom. From 5% with a step of -10 the sum is -5, so CurrentPercent
            // becomes 0.
            double value = CurrentPercent + LowLowPercentageStep;
            if (value < 0)
            {
                CurrentPercent = 0;
            }
            else
            {
                CurrentPercent = value;
            }
        }
        private bool CanSetDirectLowLow(object parameter)
        {
            // Disabled at 0%, because a negative step could not move the value any lower.
            return !IsDisabledButtons && CurrentPercent > 0;
        }

        private void SetDirectLow(object parameter)
        {
            double value = CurrentPercent + LowPercentageStep;
            if (value < 0)
            {
                CurrentPercent = 0;
            }
            else
            {
                CurrentPercent = value;
            }
        }
        private bool CanSetDirectLow(object parameter)
        {
            return !IsDisabledButtons && CurrentPercent > 0;
        }

        private void SetDirectHigh(object parameter)
        {
            // Clamps at the top. From 95% with a step of 2 the sum is 97, while from 99% it is
            // 101, which is clamped to 100.
            double value = CurrentPercent + HighPercentageStep;
            if (value > 100)
            {
                CurrentPercent = 100;
            }
            else
            {
                CurrentPercent = value;
            }
        }
        private bool CanSetDirectHigh(object parameter)
        {
            return !IsDisabledButtons && CurrentPercent < 100;
        }

        private void SetDirectHighHigh(object parameter)
        {
            // From 95% with a step of 10 the sum is 105, so CurrentPercent becomes 100.
            double value = CurrentPercent + HighHighPercentageStep;
            if (value > 100)
            {
                CurrentPercent = 100;
            }
            else
            {
                CurrentPercent = value;
            }
        }
        private bool CanSetDirectHighHigh(object parameter)
        {
            return !IsDisabledButtons && CurrentPercent < 100;
        }

        
        private void SetValueSlider(object parameter)
        {
            // Nothing in this class sets the flag back to false, so once the slider is used the
            // step buttons stay disabled for this instance.
            IsDisabledButtons = true;
        }
        private bool CanSetValueSlider(object parameter)
        {
            return true;
        }
    }
}
