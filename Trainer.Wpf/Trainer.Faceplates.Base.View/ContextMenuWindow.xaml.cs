/*
 * Popup window that moves to the mouse cursor whenever it is activated and hands activation back
 * to its owner when it closes. Both menu clicks only close it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Shared.Helpers;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Логика взаимодействия для ContextMenuWindow.xaml
    /// </summary>
    public partial class ContextMenuWindow
    {
        public ContextMenuWindow()
        {
            InitializeComponent();

            // Activated fires on every activation, so the window follows the cursor each time it
            // regains focus.
            Activated += ContextMenuWindow_Activated;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            Owner?.Activate();
        }

        void ContextMenuWindow_Activated(object sender, EventArgs e)
        {
            WindowsPosition.MoveToMouseCursor(this);
        }

        private void ShowFormClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ShowTrendClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
