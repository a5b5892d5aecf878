/*
 * Hosts the trend plot control and hands it, wrapped, to the CurrentTrendsViewModel in the data
 * context, along with a callback that returns the grid to print. If there is no view model yet
 * when the constructor runs, this hookup waits for the first DataContextChanged that brings one,
 * then unsubscribes. The plot is configured once, with a time-of-day X axis, a hidden Y axis,
 * left-drag pan, right-drag zoom and wheel zoom. Drops and mouse moves are forwarded to the view
 * model, and Delete presses in the grid must be confirmed by the user.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ScottPlot.Plottable;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;
using WelraDor.Common.TrendPlots.Wrappers;
using ScottPlot;
using WelraDor.Localization.CurrentTrends.MainView;
using MessageBox = System.Windows.MessageBox;

namespace WelraDor.CurrentTrends.Component.Wpf.Views
{
    /// <summary>
    /// Interaction logic for CurrentTrendsView.xaml
    /// </summary>
    public partial class CurrentTrendsView : System.Windows.Controls.UserControl
    {
        private Crosshair _crosshair;
        
        public CurrentTrendsViewModel? ViewModel => DataContext as CurrentTrendsViewModel;
        public CurrentTrendsView()
        {
            AllowDrop = true;
            Drop += DropHandler;
            InitializeComponent();
            PlotInit();
            
            if (ViewModel != null)
            {
                ViewModel.GetPrintContent = GetPrintContent;
                SetTrendPlotWrapper();
            }
            else
            {
                DataContextChanged += DataContextChangedHandler;
            }
        }

        private void SetTrendPlotWrapper()
        {
            if (ViewModel != null)
            {
                var wrapper = new TrendPlotWrapper();
                wrapper.TrendPlot = trendsWpfPlot;
                ViewModel.TrendPlotWrapper = wrapper;
            }
        }

        private Visual GetPrintContent()
        {
            return printContentGrid;
        }

        private void PlotInit()
        {
            // Detaching the control's default right-click handler leaves right-click to the drag
            // zoom enabled below.
            trendsWpfPlot.RightClicked -= trendsWpfPlot.DefaultRightClickEvent;
            
            trendsWpfPlot.AxesChanged += PlotAxesChangedHandler;
            trendsWpfPlot.MouseEnter += PlotMouseEnterHandler;
            trendsWpfPlot.MouseLeave += PlotMouseLeaveHandler;
            trendsWpfPlot.MouseMove += PlotMouseMoveHandler;
            
            trendsWpfPlot.Plot.Title(string.Empty);
            trendsWpfPlot.Plot.XAxis.DateTimeFormat(true);
            // X values are OLE Automation dates, so a value of 0.5 is shown as 12:00:00, and only
            // the time of day appears on the ticks.
            trendsWpfPlot.Plot.XAxis.TickLabelFormat(value => DateTime.FromOADate(value).ToString("HH:mm:ss"));
            
            trendsWpfPlot.Plot.YAxis.Grid(false);
            trendsWpfPlot.Plot.YAxis.Hide(true);
            
            trendsWpfPlot.Configuration.LeftClickDragPan = true;
            trendsWpfPlot.Configuration.RightClickDragZoom  = true;
            trendsWpfPlot.Configuration.ScrollWheelZoom = true;
            
            trendsWpfPlot.Refresh();
            trendsWpfPlot.Configuration.LeftClickDragPan = true;
            trendsWpfPlot.Configuration.RightClickDragZoom  = true;
            trendsWpfPlot.Configuration.ScrollWheelZoom = true;
        }
        
        private void DropHandler(object sender, DragEventArgs e)
        {
            // Dropped data goes to the view model as it is, and nothing happens when there is no
            // view model.
            ViewModel?.DropHandler(e.Data);
        }
        
        private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.GetPrintContent = GetPrintContent;
                SetTrendPlotWrapper();
                // Unsubscribing makes this wiring run once, so a later data context change does
                // not rewire a new view model.
                DataContextChanged -= DataContextChangedHandler;
            }
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (MessageBox.Show(System.Windows.Application.Current.MainWindow, 
                        Strings.RemoveTrend + " " + ViewModel?.SelectedTrend?.Name + "?",
                        Strings.Remove,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question,
                        MessageBoxResult.No) ==
                    MessageBoxResult.No)
                {
                    // Marking the key handled when the user answers No stops the grid from
                    // deleting the selected row, and No is also the default button. Answering Yes
                    // lets the Delete through.
                    e.Handled = true;
                }
            }
        }
        
        private void PlotAxesChangedHandler(object? sender, EventArgs e)
        {
        }
        
        private void PlotMouseLeaveHandler(object? sender, System.EventArgs e)
        {
            // The crosshair is hidden only if one exists, and the refresh makes it disappear at
            // once.
            if (_crosshair != null)
            {
                _crosshair.IsVisible = false;
                trendsWpfPlot.Refresh();
            }
        }
        
        private void PlotMouseEnterHandler(object? sender, System.EventArgs e)
        {
        }

        private void PlotMouseMoveHandler(object? sender, System.EventArgs e)
        {
            // Each pointer move asks the view model to refresh its highlighted points, and the
            // event arguments are not passed on.
            ViewModel?.UpdateHighlightPoints();
        }
    }
}
