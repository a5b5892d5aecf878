using System;
using System.Windows;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.Model.Project;
using Trainer.UserTasksEngine.ViewModel;

namespace Trainer.App.OneForm
{
    /// <summary>
    /// Окно просмотра на дополнительном мониторе: то же содержимое, что у главного окна, со своей моделью представления.
    /// </summary>
    public partial class SecondaryWindow : Window
    {
        public SecondaryWindow(AlarmsViewModel alarmsViewModel, UserActionsViewModel userActionsViewModel,
            Action<ModelProject> serviceContextInitializer)
        {
            // Delegates let the view model close and reach this window; DataContext is set before
            // InitializeComponent so markup bindings find it.
            ViewModel = new SecondaryViewModel(alarmsViewModel, userActionsViewModel, serviceContextInitializer);
            ViewModel.Close = () => Close();
            ViewModel.GetWindow = () => this;
            DataContext = ViewModel;

            InitializeComponent();
        }

        public SecondaryViewModel ViewModel { get; }
    }
}
