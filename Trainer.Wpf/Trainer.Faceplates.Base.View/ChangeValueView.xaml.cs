/*
 * Restricts a numeric input box to digits, the minus sign and the configured decimal separator,
 * whether the text is typed or pasted, and corrects the entered text when focus leaves the box.
 * Typing and pasting both go through IsTextAllowed, and Enter forces a focus round trip so the
 * focus-loss handler runs.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;

namespace Trainer.Faceplates.Base.View
{
    public partial class ChangeValueView : UserControl
    {
        /// <summary>
        /// Each pattern matches any character outside its allowed set, so a match means the text is
        /// rejected.
        /// </summary>
        private static readonly Regex _regexComma = new("[^0-9,-]+");
        private static readonly Regex _regexDot = new("[^0-9.-]+");

        public ChangeValueView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks only which characters appear, not their order or count. With Dot, "12.5" passes
        /// but "12,5" fails on the comma. Any other separator setting rejects all text.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            if (Model.ViewModel.BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Dot)
                return !_regexDot.IsMatch(text);

            if (Model.ViewModel.BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Comma)
                return !_regexComma.IsMatch(text);

            return false;
        }

        // Use the DataObject.Pasting Handler
        private void ValuePastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Clipboard data that is not a string is refused outright.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                var text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        // Use the PreviewTextInput Handler
        private void ValuePreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void ValuePreviewLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is BaseControlProcessViewModel vm && vm.ChangeValue != null)
            {
                // Skipped when the DataContext is not a BaseControlProcessViewModel or has no
                // ChangeValue.
                ValueInputTextBox.Text = vm.ChangeValue.InputValueCorrector(ValueInputTextBox.Text);
            }
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.IsDown && e.Key == Key.Enter)
            {
                // Leaving the box and coming back raises the focus-loss handler, so Enter applies
                // the correction and still keeps focus here.
                ValueInputTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                ValueInputTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }
    }
}
