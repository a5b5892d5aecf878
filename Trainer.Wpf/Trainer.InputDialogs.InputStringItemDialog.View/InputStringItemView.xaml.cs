/*
 * Modal window for InputStringItemViewModel. Its close action sets DialogResult to true, closing a
 * window shown with ShowDialog as confirmed. The view model becomes the DataContext before the
 * XAML loads.
 */
using System.Windows;

using Trainer.InputDialogs.InputStringItemDialog.ViewModel;

namespace Trainer.InputDialogs.InputStringItemDialog.View
{
    /// <summary>
    /// Окно палитры нового элемента формы.
    /// </summary>
    public partial class InputStringItemView : Window
    {
        public InputStringItemView(InputStringItemViewModel viewModel)
        {
            viewModel.CloseAction = () => { DialogResult = true; };
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
