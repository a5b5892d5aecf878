/*
 * Restricts a numeric text box to digits, minus and the project's decimal separator, then hands
 * the typed text to the bound view model for correction. Typing and pasting both go through
 * IsTextAllowed, which reads the static separator setting on every call. Just before the box loses
 * keyboard focus, its text is replaced by what the view model's ChangeValue corrector returns.
 * Pressing Enter forces that same correction.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Helpers;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.View
{
    /// <summary> OriginChangePercentView.xaml </summary>
    public partial class OriginChangePercentView
    {
        #region Private properties and methods

        /// <summary>
        /// Each pattern matches any run of characters other than digits, minus and one separator,
        /// so any match means the text is refused.
        /// </summary>
        private static readonly Regex _regexComma = new Regex(@"[^0-9,-]+");
        private static readonly Regex _regexDot = new Regex(@"[^0-9.-]+");

        private static bool IsTextAllowed(string text)
        {
            // Only Dot or Comma lets input through, and any other separator value rejects
            // everything. Empty text matches neither pattern and passes.
            if (BaseViewModel.NumberDecimalSeparator == Model.NumberDecimalSeparators.Dot)
                return (!_regexDot.IsMatch(text));

            return BaseViewModel.NumberDecimalSeparator == Model.NumberDecimalSeparators.Comma &&
                   (!_regexComma.IsMatch(text));
        }

        #endregion

        #region Constructor of class 

        /// <summary> Constructor of class OriginChangePercentView </summary>
        public OriginChangePercentView()
        {
            InitializeComponent();
            // Значение разбирается и показывается с десятичным разделителем проекта («12,5» или «12.5»).
            ValueInputTextBox.Language = XmlLanguage.GetLanguage(BaseViewModel.NumberDecimalSeparator == Model.NumberDecimalSeparators.Comma ? "ru-RU" : "en-US");
        }
        #endregion

        #region Handlers 

        private void ValuePreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void ValuePastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Non-string data is cancelled outright. String data gets the same check as typing, so
            // pasting "1a" is cancelled as a whole.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string)e.DataObject.GetData(typeof(string));

                if (!IsTextAllowed(text))
                    e.CancelCommand();
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void ValuePreviewLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is BaseControlProcessViewModel vm && vm.ChangeValue != null)
            {
                ValueInputTextBox.Text = vm.ChangeValue.InputValueCorrector(ValueInputTextBox.Text);
            }
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.IsDown && e.Key == Key.Enter)
            {
                // Moving focus to the next element and back fires the preview lost-focus handler,
                // so Enter applies the correction as tabbing away would.
                ValueInputTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                ValueInputTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }
        #endregion
    }
}
