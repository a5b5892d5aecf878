/*
 * Wraps the injected alarm and user-action view models in a MainViewModel, gives it delegates for
 * closing this window and getting it, and binds it as the window's data context.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.App.OneForm;
using Trainer.Helpers;
using Trainer.Model.Project;
using Trainer.Settings;
using Trainer.Settings.Common;
using Trainer.UserTasksEngine.ViewModel;
using DA = Trainer.CustomEventArgs;
using Brushes = System.Drawing.Brushes;
using Color = System.Windows.Media.Color;
using Icon = System.Drawing.Icon;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace Trainer.App.Viewer
{
	public partial class MainWindow : Window
	{
		public MainViewModel ViewModel { get; }
		private AlarmsViewModel _alarmsViewModel;
		private UserActionsViewModel _userActionsViewModel;

		public MainWindow(AlarmsViewModel alarmsViewModel
			, UserActionsViewModel userActionsViewModel
			, Action<ModelProject> serviceContextInitializer)
		{
			_alarmsViewModel = alarmsViewModel;
			_userActionsViewModel = userActionsViewModel;
			ViewModel = new MainViewModel(_alarmsViewModel, userActionsViewModel, serviceContextInitializer);
			// The view model closes and reaches the window only through these delegates, without
			// holding a reference to the window type.
			ViewModel.Close = () =>
			{
				Close();
			};
			ViewModel.GetWindow = () =>
			{
				return this;
			};
			// DataContext is set before InitializeComponent, so bindings find the view model as
			// the XAML loads.
			DataContext = ViewModel;

			InitializeComponent();
		}
	}
}
