/*
 * Dialog window that takes its view model as data context before loading its XAML, and closes with
 * a true dialog result when Save is clicked.
 */
using System.Windows;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;

namespace WelraDor.CurrentTrends.Component.Wpf.Views;

public partial class CurrentTrendVariablePropertiesView : Window
{
    public CurrentTrendVariablePropertiesView(CurrentTrendVariablePropertiesViewModel trendVariablePropertiesViewModel)
    {
        DataContext = trendVariablePropertiesViewModel;
        InitializeComponent();
    }

    private void SaveButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
