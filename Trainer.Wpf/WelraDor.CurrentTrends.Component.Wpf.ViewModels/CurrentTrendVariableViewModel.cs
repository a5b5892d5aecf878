/*
 * Wraps a CurrentTrendVariable model for binding: the settings are read from and written to the
 * model, and setters that change the look also push the change to PlotEntities and redraw the
 * plot. PlotEntities stays null until SetTrendPlotWrapper is called, and every plot call is
 * null-conditional, so settings changed before that reach only the model. The IsVisibleLeftAxis
 * setter keeps the left and right axis flags opposite. Cursor value and time are the only state
 * held here rather than in the model.
 */
using System;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using ScottPlot.Renderable;
using WelraDor.Common.FormattingValue;
using WelraDor.Common.TrendPlots;
using WelraDor.Common.TrendPlots.Wrappers;

namespace WelraDor.CurrentTrends.Component.Wpf.ViewModels
{
    /// <summary>
    /// Переменная в окне текущих трендов: её настройки (модель CurrentTrendVariable), значение и время под курсором
    /// и серия на графике. Изменение настроек сразу применяется к серии.
    /// </summary>
    public sealed class CurrentTrendVariableViewModel : ObservableObject
    {
        /// <summary>
        /// The view model keeps no copy of the settings, so changes made to this model elsewhere
        /// show on the next read, but they raise no change notification here.
        /// </summary>
        private readonly CurrentTrendVariable _model;
        private string _cursorValue;
        private DateTime _cursorTime;

        public CurrentTrendVariableViewModel(CurrentTrendVariable model)
        {
            _model = model;
        }

        public int Index
        {
            get => _model.Index;
            // The setter writes only the model, with no change notification and no plot update.
            set => _model.Index = value;
        }

        public string ValueSource => _model.ValueSource;
        public string Name => _model.Name;
        public string EngUnit => _model.EngUnit;

        public double Low
        {
            get => _model.Low;
            set
            {
                _model.Low = value;
                // UpdateBoundary hands the new range to the plot, redraws and notifies both Low
                // and High, since the axis depends on the pair.
                UpdateBoundary();
            }
        }

        public double High
        {
            get => _model.High;
            set
            {
                _model.High = value;
                UpdateBoundary();
            }
        }

        public Color TrendColor
        {
            get => _model.TrendColor;
            set
            {
                _model.TrendColor = value;
                // The colour is applied to the plot entities before the redraw, so the refresh
                // already shows it.
                PlotEntities?.UpdateColor();
                PlotEntities?.PlotRefresh();
                OnPropertyChanged();
            }
        }

        public TrendLineStyle LineStyle
        {
            // The flags are checked in the order Step, Fill, Dot, so a model with both Fill and
            // Dot set reads as Fill. With none of the three set, the result is Solid, and
            // IsSolidLineStyle itself is never read.
            get => _model.IsStepLineStyle ? TrendLineStyle.Step
                : _model.IsFillUnderCurveStyle ? TrendLineStyle.Fill
                : _model.IsDotLineStyle ? TrendLineStyle.Dot
                : TrendLineStyle.Solid;
            set
            {
                // Exactly one of the four flags ends up true, so after any set through this
                // property the getter's order no longer matters.
                _model.IsSolidLineStyle = value == TrendLineStyle.Solid;
                _model.IsStepLineStyle = value == TrendLineStyle.Step;
                _model.IsFillUnderCurveStyle = value == TrendLineStyle.Fill;
                _model.IsDotLineStyle = value == TrendLineStyle.Dot;
                // The series style is changed before the refresh so the redraw uses it.
                PlotEntities?.SetLineStyle(value);
                PlotEntities?.PlotRefresh();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// No change notification is raised for AxisEdge itself when the side changes.
        /// </summary>
        public Edge AxisEdge => IsVisibleLeftAxis ? Edge.Left : Edge.Right;

        public bool IsVisibleLeftAxis
        {
            get => _model.IsVisibleLeftAxis;
            set
            {
                _model.IsVisibleLeftAxis = value;
                // Right is always the opposite of left, so the variable sits on exactly one side
                // after this setter.
                _model.IsVisibleRightAxis = !value;
                if (value)
                {
                    PlotEntities?.ShowLeftAxis();
                }
                else
                {
                    PlotEntities?.ShowRightAxis();
                }
                PlotEntities?.PlotRefresh();
                OnPropertyChanged();
                // Both names are raised because this one setter changes both flags.
                OnPropertyChanged(nameof(IsVisibleRightAxis));
            }
        }

        public bool IsVisibleRightAxis
        {
            get => _model.IsVisibleRightAxis;
            // Setting right to true goes through the left setter with false, so the model, the
            // plot and both notifications follow the same path.
            set => IsVisibleLeftAxis = !value;
        }

        public FixedPointFormatSpecifiers Format
        {
            get => _model.Format;
            set
            {
                // Format changes only the model and the binding; nothing is redrawn.
                _model.Format = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Значение серии под курсором мыши.</summary>
        public string CursorValue
        {
            get => _cursorValue;
            // SetProperty raises the notification only when the value actually differs.
            set => SetProperty(ref _cursorValue, value);
        }

        /// <summary>Время точки под курсором мыши.</summary>
        public DateTime CursorTime
        {
            get => _cursorTime;
            set => SetProperty(ref _cursorTime, value);
        }

        /// <summary>Серия, оси и маркер переменной на графике (null, пока график не задан).</summary>
        public CurrentTrendPlotEntities PlotEntities { get; private set; }

        /// <summary>Создаёт серию на графике wrapper; прежняя серия переносится на новый график.</summary>
        public void SetTrendPlotWrapper(TrendPlotWrapper wrapper)
        {
            // On the first call the entities are built from this view model; later calls build
            // them from the previous entities instead.
            PlotEntities = PlotEntities == null
                ? new CurrentTrendPlotEntities(wrapper, this)
                : new CurrentTrendPlotEntities(wrapper, PlotEntities);
        }

        /// <summary>Показывает или скрывает серию по IsDisplayedOnPlot.</summary>
        public void IsDisplayedOnPlotApply()
        {
            // The flag is read from the model, so a caller changes the model first and then calls
            // this to apply it.
            if (_model.IsDisplayedOnPlot)
            {
                PlotEntities?.Show();
            }
            else
            {
                PlotEntities?.Hide();
            }
        }

        private void UpdateBoundary()
        {
            // The plot is updated and redrawn before the bindings are told, so both Low and High
            // are re-read after the axis has its new range.
            PlotEntities?.UpdateBoundary();
            PlotEntities?.PlotRefresh();
            OnPropertyChanged(nameof(Low));
            OnPropertyChanged(nameof(High));
        }
    }
}
