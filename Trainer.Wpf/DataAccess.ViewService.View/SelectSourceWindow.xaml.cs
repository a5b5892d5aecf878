/*
 * Shows source names that arrive from an asynchronous task once the window has loaded, filters
 * them by a case-insensitive substring, and closes with a positive result only when a name is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace DataAccess.ViewService.View
{
    /// <summary>
    /// Список переменных источника данных с фильтром по подстроке.
    /// </summary>
    public partial class SelectSourceWindow : Window
    {
        /// <summary>
        /// Stays empty until the task completes, so the list shows nothing before then.
        /// </summary>
        private List<string> _sources = new List<string>();

        public string SelectedSource => SourcesListBox.SelectedItem as string;

        public SelectSourceWindow(Task<List<string>> sources)
        {
            InitializeComponent();
            // Owned by the main window, so the dialog stays above it.
            Owner = Application.Current?.MainWindow;
            Loaded += async (s, e) =>
            {
                _sources = await sources;
                ApplyFilter();
            };
        }

        private void ApplyFilter()
        {
            // An empty filter matches every name, because IndexOf of an empty string returns 0.
            SourcesListBox.ItemsSource = _sources
                .Where(source => source.IndexOf(FilterTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }

        private void FilterTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ApplyFilter();
        }

        private void SelectClick(object sender, RoutedEventArgs e)
        {
            // Without a selection the button does nothing and the window stays open.
            if (SelectedSource != null)
            {
                DialogResult = true;
            }
        }
    }
}
