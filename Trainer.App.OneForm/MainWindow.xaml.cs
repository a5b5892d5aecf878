/*
 * Builds the window's view model from the injected alarm and user-action view models and project
 * initializer, gives it callbacks to close or return this window, and binds it before the XAML
 * loads.
 */
using System;
using System.Windows;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.App.OneForm.Siemens;
using Trainer.Helpers;
using Trainer.Model;
using Trainer.Model.Project;
using Trainer.UserTasksEngine.ViewModel;

namespace Trainer.App.OneForm;

public partial class MainWindow : Window
{
    private AlarmsViewModel _alarmsViewModel;
    private UserActionsViewModel _userActionsViewModel;

    public MainWindow(AlarmsViewModel alarmsViewModel, UserActionsViewModel userActionsViewModel,
        Action<ModelProject> serviceContextInitializer)
    {
        this._alarmsViewModel = alarmsViewModel;
        this._userActionsViewModel = userActionsViewModel;
        this.ViewModel = new MainViewModel(_alarmsViewModel, _userActionsViewModel, serviceContextInitializer);
        // These delegates let the view model close or obtain this window without holding the
        // window itself.
        this.ViewModel.Close = () => this.Close();
        this.ViewModel.GetWindow = () => this;
        // Assigned before InitializeComponent, so XAML bindings find the view model as soon as
        // they are created.
        this.DataContext = this.ViewModel;

        InitializeComponent();
    }

    public MainViewModel ViewModel { get; }
}
