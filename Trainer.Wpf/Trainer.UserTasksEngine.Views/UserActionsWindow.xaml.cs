using System.Windows;
using Trainer.UserTasksEngine.ViewModel;

namespace Trainer.UserTasksEngine.Views
{
    /// <summary>
    /// Окно журнала операций.
    /// </summary>
    public partial class UserActionsWindow : Window
    {
        public UserActionsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Показывает журнал операций модально поверх главного окна.
        /// </summary>
        public static void ShowDialog(UserActionsViewModel viewModel)
        {
            new UserActionsWindow { DataContext = viewModel, Owner = Application.Current.MainWindow }.ShowDialog();
        }
    }
}
