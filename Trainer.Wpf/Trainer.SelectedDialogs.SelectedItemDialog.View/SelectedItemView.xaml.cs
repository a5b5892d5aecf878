/*
 * Code-behind for the item-selection window: it binds the passed view model and gives it a close
 * callback that ends the dialog.
 */
using System.ComponentModel;
using System.Windows;

using Trainer.SelectedDialogs.SelectedItemDialog.ViewModel;

namespace Trainer.SelectedDialogs.SelectedItemDialog.View
{
    /// <summary>
    /// SelectedItemView.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectedItemView : Window
    {
        public SelectedItemView(SelectedItemDialogViewModel viewModel)
        {
            // Assigning DialogResult closes the modal window, and ShowDialog then returns true,
            // which Show reads as a confirmed choice.
            viewModel.CloseAction = () => { this.DialogResult = true; };

            this.DataContext = viewModel;

            InitializeComponent();
        }

        protected override void OnClosing( CancelEventArgs e )
        {
            base.OnClosing( e );
        }
    }
}
