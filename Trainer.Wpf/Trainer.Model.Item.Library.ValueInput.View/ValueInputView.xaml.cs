/*
 * Lets the user edit a displayed value in place. A click on the output text block swaps it for a
 * text box, and typed or pasted text is filtered to digits, minus and the configured decimal
 * separator. Enter hands the box's text to the ValueInputViewModel in DataContext and then swaps
 * back. Escape and loss of keyboard focus swap back without applying anything, so only Enter sends
 * a value.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Trainer.Model.Item.Library.ValueInput.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.ValueInput.View
{
    /// <summary>
    /// Логика взаимодействия для ValueInputView.xaml
    /// </summary>
    public partial class ValueInputView : UserControl
    {
        // Регулярное выражение для запрета ввода букв
        private static readonly Regex _regexComma = new Regex("[^0-9,-]+");
        private static readonly Regex _regexDot = new Regex("[^0-9.-]+");

        public ValueInputView()
        {
            InitializeComponent();
        }

        // Проверка
        private static bool IsTextAllowed(string text)
        {
            // Picks the pattern for the separator set in BaseViewModel: with Dot, "12.5" passes
            // but "12,5" is rejected, and any other separator setting rejects all text. Only the
            // characters are checked, so "1-2" or "1..2" get through and are left to the view
            // model's parse.
            if (BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Dot)
                return !_regexDot.IsMatch(text);

            if (BaseViewModel.NumberDecimalSeparator == NumberDecimalSeparators.Comma)
                return !_regexComma.IsMatch(text);

            return false;
        }

        private void ClearInput()
        {
            if (DataContext is ValueInputViewModel vm)
                vm.InputValueString = string.Empty;
        }

        private void StartEdit()
        {
            // Each edit starts from empty input rather than from the last text entered.
            ClearInput();

            OutputTextBlock.Visibility = Visibility.Hidden;
            InputTextBox.Visibility = Visibility.Visible;
            InputTextBox.Focus();
        }

        private void EndEdit()
        {
            InputTextBox.Visibility = Visibility.Hidden;
            OutputTextBlock.Visibility = Visibility.Visible;
        }

        private void ApplyInput()
        {
            if (DataContext is ValueInputViewModel vm)
                vm.SetInputValue(InputTextBox.Text);
        }

        private void OutputTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartEdit();
        }

        private void ValuePreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the rejected characters from reaching the text box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void ValuePastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                if (!IsTextAllowed((string)e.DataObject.GetData(typeof(string))))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                // Anything pasted that is not a string is refused outright.
                e.CancelCommand();
            }
        }

        private void ValuePreviewLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Leaving the box ends the edit without applying the text, the same as Escape.
            EndEdit();
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.IsDown)
            {
                // Enter
                if (e.Key == Key.Enter)
                {
                    ApplyInput();
                    EndEdit();
                }
                // Escape
                else if (e.Key == Key.Escape)
                {
                    EndEdit();
                }
            }
        }
    }
}
