/*
 * Window that creates its own CurrentTrendsViewModel and sets it as data context before loading
 * its XAML. The static Show opens it modeless with an owner. A manual trend is added from dropped
 * CurrentTrendVariable data only when the viewer flag is set.
 */
using System.ComponentModel;
using System.Windows;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;
using Shared.Helpers;

namespace WelraDor.CurrentTrends.Component.Wpf.Views;

public partial class CurrentTrendsWindow : Window
{
    public CurrentTrendsViewModel ViewModel { get; private set; }
    
    public CurrentTrendsWindow()
    {
        ViewModel = new CurrentTrendsViewModel();
        
        DataContext = ViewModel;
        
        InitializeComponent();

        SourceInitialized += SourceInitializedHandler;
    }

    public static void Show(Window owner)
    {
        var window = new CurrentTrendsWindow();
        window.Owner = owner;
        window.Show();
    }

    private void TrendViewDrop(object sender, DragEventArgs e)
    {
        if (Trainer.Model.ViewModel.BaseViewModel.UsedInViewer)
        {
            if (e.Data.GetData(typeof(CurrentTrendVariable)) is CurrentTrendVariable dataTag)
            {
                ViewModel.AddManualTrend(dataTag);
            }
        }
    }
    
    private void TrendsWindowClosing(object sender, CancelEventArgs e)
    {
    }

    private void SourceInitializedHandler(object? sender, System.EventArgs e)
    {
        // Hiding the buttons needs the native window handle, which exists once SourceInitialized
        // fires. Detaching afterwards makes this run only once.
        WindowsHelper.HideMinimizeAndMaximizeButtons(this);
        SourceInitialized -= SourceInitializedHandler;
    }
}
