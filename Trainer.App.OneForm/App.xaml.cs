/*
 * Starts the viewer as one main window plus a secondary window for each further checked screen in
 * the saved settings, all sharing the same alarm and user-action view models. Each window's view
 * model reports when its project is opened, and once every window has reported, the main view
 * model is started. Closing any window first stops data access and the trend and alarm storages,
 * then closes the other windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DataAccess.Service;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.Alarm.Storage.AmbientContext;
using Trainer.Helpers;
using Trainer.Model;
using Trainer.Model.Project;
using Trainer.Settings;
using Trainer.Settings.Common;
using Trainer.Trend.Storage.AmbientContext;
using Trainer.UserTasksEngine.ViewModel;
using AlarmStorageContext = Trainer.Alarm.Storage.AmbientContext.AlarmStorageContext;
using TrendStorageContext = Trainer.Trend.Storage.AmbientContext.TrendStorageContext;

namespace Trainer.App.OneForm;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : System.Windows.Application
{
	private AlarmsViewModel _alarmsViewModel;

	private UserActionsViewModel _userActionsViewModel;

	private List<SecondaryWindow> _secondaryWindows = [];

	private MainWindow _mainWindow;

	/// <summary>
	/// Keyed by each window's view model and filled as windows are created. A value becomes true
	/// once that view model raises ProjectOpened.
	/// </summary>
	private Dictionary<object, bool> _opened = new Dictionary<object, bool>();

	private TrainerViewerSettings _settings = TrainerViewerSettings.Open();

	/// <summary>
	/// Set only after every service and storage is closed, so the second pass through
	/// Window_Closing goes ahead instead of cancelling again.
	/// </summary>
	private bool _servicesClosed;

	private object _serviceContextInitializerLock = new object();

	protected override void OnStartup(StartupEventArgs e)
	{
		base.OnStartup(e);
		// Working-area pixels over WPF's screen size. Pixel positions and sizes below are divided
		// by the larger ratio to get WPF units.
		double widthRatio = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / SystemParameters.PrimaryScreenWidth;
		double heightRatio = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.PrimaryScreenHeight;
		double ratio = Math.Max(widthRatio, heightRatio);
		_alarmsViewModel = new AlarmsViewModel();
		_userActionsViewModel = new UserActionsViewModel();
		List<(ScreenSettings, System.Windows.Forms.Screen)> viewerScreens = new List<(ScreenSettings, System.Windows.Forms.Screen)>();
		foreach (ScreenSettings viewerOnScreen in _settings.ViewerOnScreens)
		{
			if (!viewerOnScreen.IsChecked)
			{
				continue;
			}
			// Checked entries whose device name matches no attached screen are skipped.
			System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.AllScreens.FirstOrDefault((System.Windows.Forms.Screen s) => s.DeviceName.Equals(viewerOnScreen.DeviceName));
			if (screen != null)
			{
				viewerScreens.Add((viewerOnScreen, screen));
			}
		}
		CommonSettings.Username = _settings.Username;
		CommonSettings.Password = _settings.Password;
		// With no usable entry, the main window goes on the primary screen at 1920 by 1200.
		// Otherwise the first match gets the main window and the rest get secondary windows.
		if (viewerScreens.Count == 0)
		{
			ShowMainWindow(System.Windows.Forms.Screen.PrimaryScreen, ratio, 1920, 1200);
		}
		else
		{
			ShowMainWindow(viewerScreens[0].Item2, ratio, viewerScreens[0].Item1.MainWindowWidth, viewerScreens[0].Item1.MainWindowHeight);
			for (int i = 1; i < viewerScreens.Count; i++)
			{
				ShowSecondaryWindow(viewerScreens[i].Item2, ratio, viewerScreens[i].Item1.MainWindowWidth, viewerScreens[i].Item1.MainWindowHeight);
			}
		}
		System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
	}

	private void ShowMainWindow(System.Windows.Forms.Screen screen, double ratio, int windowWidth, int windowHeight)
	{
		_mainWindow = new MainWindow(_alarmsViewModel, _userActionsViewModel, ServiceContextInitializer);
		_mainWindow.Closing += Window_Closing;
		_mainWindow.ViewModel.ProjectOpened += WindowProjectOpened;
		_opened.Add(_mainWindow.ViewModel, value: false);
		System.Windows.Application.Current.MainWindow = _mainWindow;
		_mainWindow.Left = screen.WorkingArea.Left / ratio;
		_mainWindow.Top = screen.WorkingArea.Top / ratio;
		// The requested size is capped at the working area before scaling. For example, 1920 on a
		// 1600-pixel area with ratio 1.25 gives 1280.
		_mainWindow.Width = ((windowWidth <= screen.WorkingArea.Width) ? (windowWidth / ratio) : (screen.WorkingArea.Width / ratio));
		_mainWindow.Height = ((windowHeight <= screen.WorkingArea.Height) ? (windowHeight / ratio) : (screen.WorkingArea.Height / ratio));
		_mainWindow.Show();
	}

	private void ShowSecondaryWindow(System.Windows.Forms.Screen screen, double ratio, int windowWidth, int windowHeight)
	{
		SecondaryWindow window = new SecondaryWindow(_alarmsViewModel, _userActionsViewModel, ServiceContextInitializer);
		window.Closing += Window_Closing;
		window.ViewModel.ProjectOpened += WindowProjectOpened;
		_opened.Add(window.ViewModel, value: false);
		_secondaryWindows.Add(window);
		window.Left = screen.WorkingArea.Left / ratio;
		window.Top = screen.WorkingArea.Top / ratio;
		window.Width = ((windowWidth <= screen.WorkingArea.Width) ? (windowWidth / ratio) : (screen.WorkingArea.Width / ratio));
		window.Height = ((windowHeight <= screen.WorkingArea.Height) ? (windowHeight / ratio) : (screen.WorkingArea.Height / ratio));
		window.Show();
	}

	/// <summary>
	/// The caller resumes at the first await that does not finish at once and then sets
	/// args.Cancel. The final Close raises Closing again, which now finds _servicesClosed set.
	/// </summary>
	private async void CloseServicesAsync(Window closingWindow, CancelEventArgs args)
	{
		ServiceContext.SystemDataAccessProvider?.Stop();
		ServiceContext.DataAccessProvider?.Stop();
		ServiceContext.DataAccessClient?.Close();
		if (TrendStorageContext.Storage != null)
		{
			await TrendStorageContext.Storage.CloseAsync();
		}
		AlarmStorageContext.Storage?.Close();
		_servicesClosed = true;
		if (args.Cancel)
		{
			closingWindow.Close();
		}
	}

	private void Window_Closing(object sender, CancelEventArgs args)
	{
		if (!(sender is Window closingWindow))
		{
			return;
		}
		if (!_servicesClosed)
		{
			CloseServicesAsync(closingWindow, args);
			// If trend storage is absent or closes synchronously, the flag is already set and
			// closing continues. Otherwise this close is cancelled and retried from
			// CloseServicesAsync.
			if (!_servicesClosed)
			{
				args.Cancel = true;
				return;
			}
		}
		foreach (SecondaryWindow secondaryWindow in _secondaryWindows)
		{
			if (secondaryWindow != closingWindow)
			{
				// The handler is detached first so that closing the other windows does not
				// re-enter this method.
				secondaryWindow.Closing -= Window_Closing;
				secondaryWindow.Close();
			}
		}
		if (closingWindow != _mainWindow)
		{
			_mainWindow.Closing -= Window_Closing;
			_mainWindow.Close();
		}
	}

	private void WindowProjectOpened(object sender, EventArgs e)
	{
		if (_opened.ContainsKey(sender))
		{
			_opened[sender] = true;
			// A repeated event from the same view model only sets true again. MainStartAsync is
			// not awaited.
			if (_opened.Values.All((bool opened) => opened))
			{
				_mainWindow.ViewModel.MainStartAsync();
			}
		}
	}
}
