/*
 * Modal window for InputStringViewModel. The view model's close action sets DialogResult to true,
 * which ends ShowDialog as confirmed, and it is bound as DataContext before the XAML loads.
 */
using System.Windows;
using Trainer.InputDialogs.InputStringDialog.ViewModel;

namespace Trainer.InputDialogs.InputStringDialog.View
{
    /// <summary>
    /// Окно ввода имени.
    /// </summary>
    public partial class InputStringView : Window
    {
        public InputStringView(InputStringViewModel viewModel)
        {
            viewModel.CloseAction = () => { DialogResult = true; };
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
