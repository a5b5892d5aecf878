/*
 * Base for dialogs that edit a single numeric value bound to a tag. The constructor seeds Value
 * and Format from the tag binding, and InputValueCorrector normalises typed text against the
 * binding's scale. Apply writes Value back to the binding and passes it to an optional
 * ExtendedProcessing callback. Apply stays disabled until the binding is set and Value differs
 * from the bound value. Both Apply and Cancel clear the faceplate's ChangeValue, and subclasses
 * can override Value, ApplyValue and CanApplyValue.
 */
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.ViewModel;
using Shared.MvvmHelpers;
using Shared.Reflection.Helpers;
using Shared.Utils;
using System;
using System.Globalization;
using System.Windows.Input;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public abstract class ChangeValueViewModel : ViewModelBase
    {
        #region Fields

        protected readonly BaseControlProcessViewModel _faceplate;

        protected double _value;
        private string _format;

        #endregion

        #region Properties

        public virtual double Value
        {
            get { return _value; }
            set
            {
                // Values that CommonUtil.AreClose judges near-equal are ignored, so no
                // notification fires for them.
                if (!CommonUtil.AreClose(_value, value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
        public string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                OnPropertyChanged("Format");
            }
        }
        public TagBindingViewModel ValueChangedBinding { get; private set; }
        /// <summary>
        /// Optional callback run in ApplyValue after the binding is written; it receives the
        /// applied Value, and null means no extra step.
        /// </summary>
        public Action<double> ExtendedProcessing { get; set; }

        public ICommand ApplyValueCommand { get; private set; }
        public ICommand CancelChangeValueCommand { get; private set; }

        #endregion

        #region Constructors

        public ChangeValueViewModel(TagBindingViewModel valueChangedBinding, BaseControlProcessViewModel faceplate)
        {
            _faceplate = faceplate;

            ValueChangedBinding = valueChangedBinding;
            // Any failure while reading the binding is swallowed, leaving Value at 0 and _format
            // null. Value is assigned through the virtual property, so a subclass override of
            // Value already runs here, before the subclass constructor body.
            try
            {
                Value = ValueChangedBinding.ToDouble();
                // The field is set directly, so no Format notification is raised during
                // construction.
                _format = ValueChangedBinding.Scale.Format;
            }
            catch
            {
            }

            ApplyValueCommand = new ViewCommand(ApplyValue, CanApplyValue);
            CancelChangeValueCommand = new ViewCommand(CancelChangeValue, CanCancelChangeValue);
        }

        #endregion

        /// <summary>
        /// Parses user text and returns it clamped to the scale's range and reformatted; on any
        /// exception it returns the current Value formatted with _format. For example, with Minimum
        /// 0, Maximum 100 and an empty Format, input "150" returns "100", and input "abc" falls to
        /// the catch and returns Value.
        /// </summary>
        public string InputValueCorrector(string input)
        {
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
            // Only the decimal separator is taken from the viewer setting, so with Comma selected
            // "2,5" parses as 2.5 and the result is written back with a comma.
            numberFormatInfo.NumberDecimalSeparator = BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Dot ? "." : ",";
            try
            {
                double inputValue = Convert.ToDouble(input, numberFormatInfo);
                // IsNullOrEmpty treats a null Format like an empty one, so the plain ToString
                // overload is chosen.
                if (String.IsNullOrEmpty(ValueChangedBinding.Scale.Format))
                {
                    if (inputValue > ValueChangedBinding.Scale.Maximum)
                    {
                        double max = ValueChangedBinding.Scale.Maximum;
                        return max.ToString(numberFormatInfo);
                    }
                    else if (inputValue < ValueChangedBinding.Scale.Minimum)
                    {
                        double min = ValueChangedBinding.Scale.Minimum;
                        return min.ToString(numberFormatInfo);
                    }
                    else
                        return inputValue.ToString(numberFormatInfo);
                }
                else
                {
                    if (inputValue > ValueChangedBinding.Scale.Maximum)
                    {
                        double max = ValueChangedBinding.Scale.Maximum;
                        return max.ToString(ValueChangedBinding.Scale.Format, numberFormatInfo);
                    }
                    else if (inputValue < ValueChangedBinding.Scale.Minimum)
                    {
                        double min = ValueChangedBinding.Scale.Minimum;
                        return min.ToString(ValueChangedBinding.Scale.Format, numberFormatInfo);
                    }
                    else
                        return inputValue.ToString(ValueChangedBinding.Scale.Format, numberFormatInfo);
                }

            }
            catch
            {

            }

            return Value.ToString(_format, numberFormatInfo);
        }

        protected virtual void ApplyValue(object parameter)
        {
            _faceplate.ChangeValue = null;

            // Nothing is written outside the viewer or when the binding is not set, but
            // ChangeValue has already been cleared above.
            if (BaseViewModel.UsedInViewer && ValueChangedBinding.IsSet)
            {
                ValueChangedBinding.Value = Value;

                ExtendedProcessing?.Invoke(Value);
            }
        }
        protected virtual bool CanApplyValue(object parameter)
        {
            // Compares the edited Value with the binding's live value, and Value is seeded from
            // that binding, so an untouched dialog leaves Apply disabled.
            return ValueChangedBinding.IsSet && !CommonUtil.AreClose(ValueChangedBinding.Value, Value);
        }
        private void CancelChangeValue(object parameter)
        {
            _faceplate.ChangeValue = null;
        }
        private bool CanCancelChangeValue(object parameter)
        {
            return true;
        }
    }
}
