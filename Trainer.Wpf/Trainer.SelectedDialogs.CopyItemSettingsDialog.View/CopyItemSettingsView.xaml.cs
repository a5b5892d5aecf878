/*
 * Code-behind for the copy-item-settings window: it binds the passed view model as DataContext and
 * gives it a close callback.
 */
using System.ComponentModel;
using System.Windows;

using Trainer.SelectedDialogs.CopyItemSettingsDialog.ViewModel;

namespace Trainer.SelectedDialogs.CopyItemSettingsDialog.View
{
    /// <summary>
    /// CopyItemSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class CopyItemSettingsView : Window
    {
        public CopyItemSettingsView(CopyItemSettingsDialogViewModel viewModel)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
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
