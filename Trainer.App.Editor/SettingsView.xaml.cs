/*
 * Shows the settings in a modal dialog owned by the main window. ShowDialog reloads the settings
 * from disk first and saves them only when OK sets DialogResult to true.
 */
using System.Windows;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Окно настроек.
    /// </summary>
    public partial class SettingsView : Window
    {
        public SettingsView(SettingsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Показывает настройки, перечитанные из файлов; по «ОК» записывает их.
        /// </summary>
        public static void ShowDialog(SettingsViewModel viewModel)
        {
            // Reloading discards any edits left in the view model by an earlier cancelled dialog.
            viewModel.Load();
            var view = new SettingsView(viewModel) { Owner = Application.Current.MainWindow };
            if (view.ShowDialog() == true)
            {
                viewModel.Save();
            }
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
