/*
 * Builds a window bound to a TopScreenViewModel and owned by whichever window lies under the
 * mouse. On its first activation it moves itself to the cursor. Once its native handle exists, it
 * hides the minimize and maximize buttons. Each handler unsubscribes after its first run, so each
 * adjustment happens only once per window.
 */
using System;
using System.Windows;
using Shared.Helpers;
using Trainer.Model.Project.ViewModel;

namespace Trainer.Model.Project.View
{
    /// <summary>
    /// Interaction logic for ScreensNavigatorWindow.xaml
    /// </summary>
    public partial class ScreensNavigatorWindow : Window
    {
        private TopScreenViewModel _viewModel;
        public TopScreenViewModel ViewModel => _viewModel;
        public ScreensNavigatorWindow(TopScreenViewModel viewModel)
        {
            _viewModel = viewModel;
            // DataContext is assigned before InitializeComponent, so bindings declared in the XAML
            // resolve against the view model as soon as they are created.
            DataContext = _viewModel;
            InitializeComponent();
            this.Activated += WindowActivatedHandler;
            this.SourceInitialized += SourceInitializedHandler;
        }

        public static ScreensNavigatorWindow Show(TopScreenViewModel topScreen)
        {
            // Only constructs the window and sets its owner; making it visible is left to the
            // caller.
            return new ScreensNavigatorWindow(topScreen) { Owner = WindowsHelper.GetWindowFromMousePosition() };
        }

        private void WindowActivatedHandler(object sender, EventArgs e)
        {
            WindowsPosition.MoveToMouseCursor(this);
            // Detaching here means later activations, such as switching back to the window, no
            // longer move it to the cursor.
            this.Activated -= WindowActivatedHandler;
        }

        private void SourceInitializedHandler(object sender, EventArgs e)
        {
            // SourceInitialized is raised once the window has its Win32 handle, which window-style
            // changes like hiding caption buttons need.
            WindowsHelper.HideMinimizeAndMaximizeButtons(this);
            this.SourceInitialized -= SourceInitializedHandler;
        }
    }
}
