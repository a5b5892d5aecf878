/*
 * Keeps an observable list of trend variable view models, binds them to a plot wrapper, fills each
 * one with the last day of samples from the ambient trend storage, then appends live samples as
 * the storage raises new-item events. Assigning a TrendPlotWrapper that has a TrendPlot detaches
 * any earlier plot, then starts an asynchronous pass that binds every trend, backfills its history
 * and subscribes to storage events through a weak event manager. The collection-changed handler
 * keeps _shownTrends in step with Trends and detaches the plot entities of removed trends.
 * Commands pan, zoom, autoscale and print through the wrapper, and Paused both enables panning and
 * stops the X axis from following new samples.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelraDor.Common.TrendPlots.Wrappers;
using WelraDor.CurrentTrends.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelraDor.Common.Contracts;
using Exception = System.Exception;

namespace WelraDor.CurrentTrends.Component.Wpf.ViewModels
{
    public sealed partial class CurrentTrendsViewModel : ObservableObject
    {
        /// <summary>
        /// Lowest index given to a trend. The constructor numbers trends from here, so three trends
        /// get indices 2, 3 and 4.
        /// </summary>
        private const int DefaultAxesCount = 2;

        /// <summary>
        /// Source records passed to the constructor; they are read only there, to build the initial
        /// Trends.
        /// </summary>
        private readonly IEnumerable<CurrentTrendVariable> _trends;

        private TrendPlotWrapper _trendPlotWrapper;
        /// <summary>
        /// Copy of Trends taken after every collection change. A Reset event carries no OldItems,
        /// so the handler detaches plot entities from this copy instead.
        /// </summary>
        private List<CurrentTrendVariableViewModel> _shownTrends = new List<CurrentTrendVariableViewModel>();
        
        public TrendPlotWrapper TrendPlotWrapper
        {
            get
            {
                return _trendPlotWrapper;
            }

            // A null wrapper, or one without a TrendPlot, is ignored and the current wrapper stays
            // in place. A replacement first unsubscribes from storage and detaches every trend's
            // plot entities, then loading starts without being awaited, so the setter returns
            // before any history is on the plot.
            set
            {
                if (value is { TrendPlot: not null })
                {
                    if (_trendPlotWrapper != null)
                    {
                        DetachPlot();
                    }

                    _trendPlotWrapper = value;
                    _ = InitializedTrendPlotHandlerAsync();
                }
            }
        }

        public ObservableCollection<CurrentTrendVariableViewModel> Trends { get; private set; }

        /// <summary>
        /// Any change to Paused makes the five listed commands re-check CanExecute, which enables
        /// panning only while paused.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ReverseCommand), nameof(ForwardCommand), nameof(ShiftToCurrentXCommand),
            nameof(PauseCommand), nameof(ContinueCommand))]
        private bool _paused;

        [ObservableProperty]
        private CurrentTrendVariableViewModel _selectedTrend;

        /// <summary>
        /// Computed on every read, so code that adds values or changes Trends raises this property
        /// by hand.
        /// </summary>
        public bool IsAnyShowTrendData => Trends.Any(trend => trend.PlotEntities is { Count: > 0 });

        /// <summary>
        /// Supplies the visual to print; Print is disabled until it is set.
        /// </summary>
        public Func<Visual> GetPrintContent { get; set; }

        public event EventHandler NewItemEvent;
       
        public CurrentTrendsViewModel()
            : this(new List<CurrentTrendVariable>())
        {
        }
        
        /// <summary>
        /// A null argument throws InvalidOperationException. The handler is attached before the
        /// loop, so every Add below also refreshes _shownTrends and the print command state.
        /// </summary>
        public CurrentTrendsViewModel(IEnumerable<CurrentTrendVariable> trends)
        {
            if (trends == null)
            {
                throw new InvalidOperationException($"{nameof(trends)} is null");
            }

            _trends = trends;
            Trends = new ObservableCollection<CurrentTrendVariableViewModel>();

            Trends.CollectionChanged += TrendsCollectionChangedHandler;

            foreach (var trendDto in _trends)
            {
                var trendVm = new CurrentTrendVariableViewModel(trendDto);
                // The count taken before the Add plus the offset, so the first trend gets 2 and
                // the second 3.
                trendVm.Index = Trends.Count + DefaultAxesCount;

                Trends.Add(trendVm);
            }
        }

        private async Task InitializedTrendPlotHandlerAsync()
        {
            if (_trendPlotWrapper != null)
            {
                // Iterates over a copy because Trends can change while the loop awaits; the
                // Contains check skips a trend removed during an earlier await.
                foreach (var trendVariableViewModel in Trends.ToList())
                {
                    if (!Trends.Contains(trendVariableViewModel))
                    {
                        continue;
                    }
                    trendVariableViewModel.SetTrendPlotWrapper(_trendPlotWrapper);
                    trendVariableViewModel.IsDisplayedOnPlotApply();

                    // The storage read for the last 24 hours runs on a pool task. Because of the
                    // await, AddValues runs on the caller's synchronization context, the UI thread
                    // when the setter is called from it. Each sample becomes a value with tick
                    // timestamps and the number stored as text with a Double type code. The Select
                    // is lazy and is enumerated by AddValues.
                    var values = (await Task.Factory.StartNew(() =>
                            Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage.Get(
                                trendVariableViewModel.ValueSource, DateTime.Now.AddDays(-1), DateTime.Now)))
                        .Select(sampleItem => new CurrentTrendsVariableValue
                        {
                            Source = trendVariableViewModel.ValueSource,
                            Timestamp = sampleItem.Time.Ticks,
                            Value = sampleItem.Value.ToString(),
                            ValueTypeCode = TypeCode.Double
                        });

                    trendVariableViewModel.PlotEntities?.AddValues(values);
                    
                    OnPropertyChanged(nameof(IsAnyShowTrendData));
                }

                // The weak subscription keeps the storage from holding this view model alive, so
                // the finalizer can still run. Autoscale waits until every trend has its history
                // loaded.
                WeakEventManager<Trainer.Trend.Storage.ITrendStorage, Trainer.Trend.Storage.TrendItemEventArgs>.AddHandler(
                    Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage, "NewItemEvent", NewItemEventHandler);
                AutoScaleXY();
            }
        }

        private void PlotRefresh()
        {
            // While not paused, the X axis is zoomed back to the default window on every new
            // sample so the view follows the latest data.
            if (!Paused)
            {
                AxisAutoUpdateX();
            }

            if (_trendPlotWrapper != null)
            {
                // Queued on the dispatcher so the refresh runs on the UI thread, whatever thread
                // raised the storage event.
                Application.Current.Dispatcher.BeginInvoke(_trendPlotWrapper.Refresh);
            }
        }

        void AxisAutoUpdateX(TimeSpan? userDuration = null)
        {
            // Default visible X span of ten minutes; a non-null userDuration replaces it.
            var viewDuration = TimeSpan.FromMinutes(10);

            if (userDuration != null)
            {
                viewDuration = (TimeSpan) userDuration;
            }

            _trendPlotWrapper?.Zoom(viewDuration);
        }

        internal void UpdateHighlightPoints()
        {
            foreach (var trendVariableViewModel in Trends)
            {
                trendVariableViewModel.PlotEntities?.UpdateHighlightPoint();
            }
        }

        /// <summary>
        /// Drops that do not carry a CurrentTrendVariable are ignored.
        /// </summary>
        internal void DropHandler(IDataObject dropObject)
        {
            if (dropObject.GetData(typeof(CurrentTrendVariable)) is CurrentTrendVariable trend)
            {
                AddManualTrend(trend);
            }
        }
        public void AddManualTrend(CurrentTrendVariable trendVariable)
        {
            // A null variable, or one whose ValueSource is already shown, changes nothing, so each
            // source appears at most once.
            if (trendVariable != null && !Trends.Any(e => e.ValueSource.Equals(trendVariable.ValueSource)))
            {
                var trendVm = new CurrentTrendVariableViewModel(trendVariable);
                // Uses the highest index plus one rather than the count, so indices stay distinct
                // after removals: with indices 2, 3 and 5 the new trend gets 6, and an empty list
                // gives 2.
                trendVm.Index = Trends.Count == 0 ? DefaultAxesCount : Trends.Max(trend => trend.Index) + 1;

                Trends.Add(trendVm);

                // Without a plot the trend is only listed; InitializedTrendPlotHandlerAsync binds
                // it and loads its history once a wrapper is assigned.
                if (_trendPlotWrapper != null)
                {
                    trendVm.SetTrendPlotWrapper(_trendPlotWrapper);
                    trendVm.IsDisplayedOnPlotApply();
                    
                    // Unlike the asynchronous path, this storage read runs on the calling thread.
                    var values = Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage.Get(
                            trendVm.ValueSource, DateTime.Now.AddDays(-1), DateTime.Now)
                        .Select(sampleItem => new CurrentTrendsVariableValue
                        {
                            Source = trendVm.ValueSource,
                            Timestamp = sampleItem.Time.Ticks,
                            Value = sampleItem.Value.ToString(),
                            ValueTypeCode = TypeCode.Double
                        });

                    trendVm.PlotEntities?.AddValues(values);

                    OnPropertyChanged(nameof(IsAnyShowTrendData));

                    AutoScaleXY();
                }
            }
        }

        /// <summary>
        /// Clears plotted data for each trend but keeps the trends themselves in the list.
        /// </summary>
        public void Reset()
        {
            foreach (var trendVariableViewModel in Trends)
            {
                trendVariableViewModel.PlotEntities?.Reset();
            }
        }

        /// <summary>
        /// Used both when the wrapper is replaced and from the finalizer; it unsubscribes from
        /// storage before detaching the plot entities.
        /// </summary>
        private void DetachPlot()
        {
            WeakEventManager<Trainer.Trend.Storage.ITrendStorage, Trainer.Trend.Storage.TrendItemEventArgs>.RemoveHandler(
                Trainer.Trend.Storage.AmbientContext.TrendStorageContext.Storage, "NewItemEvent", NewItemEventHandler);

            foreach (var trendVariableViewModel in Trends)
            {
                trendVariableViewModel.PlotEntities?.Detach();
            }
        }

        ~CurrentTrendsViewModel()
        {
            // The finalizer thread cannot touch the plot, so detaching is posted to the
            // dispatcher; it is skipped when no Application exists.
            Application.Current?.Dispatcher.BeginInvoke(new Action(DetachPlot));
        }

        #region Commands

        #region Print

        [RelayCommand(CanExecute = (nameof(CanPrint)))]
        private void Print()
        {
            var printDialog = new PrintDialog();
            
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintVisual(GetPrintContent?.Invoke(), "No description");
            }
        }

        private bool CanPrint() => Trends.Count > 0 && GetPrintContent != null;

        #endregion

        #region Reverse

        [RelayCommand(CanExecute = (nameof(CanReverse)))]
        private void Reverse(object parameter)
        {
            // The parameter is parsed from its string form, and anything that is not an integer
            // does nothing.
            if (int.TryParse(parameter.ToString(), out var number))
            {
                _trendPlotWrapper?.Reverse(number);
            }
        }

        private bool CanReverse(object parameter) => Paused;

        #endregion

        #region Forward

        [RelayCommand(CanExecute = (nameof(CanForward)))]
        private void Forward(object parameter)
        {
            if (int.TryParse(parameter.ToString(), out var number))
            {
                _trendPlotWrapper?.Forward(number);
            }
        }

        private bool CanForward(object parameter) => Paused;

        #endregion

        #region ShiftToCurrentX

        [RelayCommand(CanExecute = (nameof(CanShiftToCurrentX)))]
        private void ShiftToCurrentX()
        {
            _trendPlotWrapper?.ShiftToCurrentX();
        }

        private bool CanShiftToCurrentX() => Paused;

        #endregion

        #region IncreaseXAxes

        [RelayCommand(CanExecute = (nameof(CanIncreaseXAxes)))]
        private void IncreaseXAxes()
        {
            _trendPlotWrapper?.IncreaseXAxes();
        }

        private bool CanIncreaseXAxes() => true;

        #endregion

        #region DecreaseXAxes

        [RelayCommand(CanExecute = (nameof(CanDecreaseXAxes)))]
        private void DecreaseXAxes()
        {
            _trendPlotWrapper?.DecreaseXAxes();
        }

        private bool CanDecreaseXAxes() => true;

        #endregion

        #region DecreaseYAxes

        [RelayCommand(CanExecute = (nameof(CanDecreaseYAxes)))]
        private void DecreaseYAxes()
        {
            foreach (var trendVariableViewModel in Trends)
            {
                if (trendVariableViewModel.PlotEntities != null)
                {
                    // Each trend's own Y axis is zoomed with factor 1.1, while IncreaseYAxes uses
                    // 0.9. The plot refreshes once after all axes have been zoomed.
                    _trendPlotWrapper?.AxisZoom(1, 1.1, null, null, 0, trendVariableViewModel.PlotEntities.GetYAxis().AxisIndex);
                }
            }

            _trendPlotWrapper?.Refresh();
        }

        private bool CanDecreaseYAxes() => true;

        #endregion

        #region IncreaseYAxes

        [RelayCommand(CanExecute = (nameof(CanIncreaseYAxes)))]
        private void IncreaseYAxes()
        {
            foreach (var trendVariableViewModel in Trends)
            {
                if (trendVariableViewModel.PlotEntities != null)
                {
                    _trendPlotWrapper?.AxisZoom(1, .9, null, null, 0, trendVariableViewModel.PlotEntities.GetYAxis().AxisIndex);
                }
            }

            _trendPlotWrapper?.Refresh();
        }

        private bool CanIncreaseYAxes() => true;

        #endregion

        #region AddParameter

        [RelayCommand(CanExecute = (nameof(CanAddParameter)))]
        private void AddParameter()
        {
        }

        private bool CanAddParameter() => false;

        #endregion

        #region AutoScale

        [RelayCommand(CanExecute = (nameof(CanAutoScaleXY)))]
        public void AutoScaleXY()
        {
            AxisAutoUpdateX();
            _trendPlotWrapper?.AxisAutoAllY();
        }

        private bool CanAutoScaleXY() => true;

        [RelayCommand(CanExecute = (nameof(CanAutoScaleX)))]
        private void AutoScaleX()
        {
            AxisAutoUpdateX();
            _trendPlotWrapper?.Refresh();
        }

        private bool CanAutoScaleX() => true;

        [RelayCommand(CanExecute = (nameof(CanAutoScaleY)))]
        private void AutoScaleY()
        {
            _trendPlotWrapper?.AxisAutoAllY();
        }

        private bool CanAutoScaleY() => true;

        #endregion

        #region Pause

        [RelayCommand(CanExecute = (nameof(CanPause)))]
        private void Pause()
        {
            Paused = true;
        }

        private bool CanPause() => !Paused;

        #endregion

        #region Continue

        [RelayCommand(CanExecute = (nameof(CanContinue)))]
        private void Continue()
        {
            Paused = false;
        }

        private bool CanContinue() => Paused;

        #endregion

        #endregion

        /// <summary>
        /// Add and Replace fall through to the snapshot update. Remove detaches only the removed
        /// items, and Reset detaches the previous snapshot because Trends is already empty. The
        /// print command is re-checked because CanPrint depends on Trends.Count.
        /// </summary>
        private void TrendsCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var oldTrend in e.OldItems.OfType<CurrentTrendVariableViewModel>())
                        {
                            oldTrend.PlotEntities?.Detach();
                        }

                        _trendPlotWrapper?.Refresh();
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var trendVariableViewModel in _shownTrends)
                    {
                        trendVariableViewModel.PlotEntities?.Detach();
                    }

                    _trendPlotWrapper?.Refresh();
                    break;
            }

            _shownTrends = Trends.ToList();
            OnPropertyChanged(nameof(IsAnyShowTrendData));
            PrintCommand.NotifyCanExecuteChanged();
        }

        private void NewItemEventHandler(object sender, Trainer.Trend.Storage.TrendItemEventArgs e)
        {
            // Matches on the plot entity's ValueSource, so a trend not yet bound to a plot never
            // receives live samples; AddManualTrend keeps sources unique, so the first match is
            // the only one.
            var trend = Trends.FirstOrDefault(trend => trend.PlotEntities?.ValueSource == e.Binding);

            if (trend != null)
            {
                trend.PlotEntities?.AddValue(new CurrentTrendsVariableValue
                {
                    Source = e.Binding,
                    Timestamp = e.Item.Time.Ticks,
                    Value = e.Item.Value.ToString(),
                    ValueTypeCode = TypeCode.Double
                });

                OnPropertyChanged(nameof(IsAnyShowTrendData));
                // Refreshes only when a sample matched a shown trend, which keeps samples for
                // other sources from redrawing the plot.
                PlotRefresh();
            }
        }
    }
}
