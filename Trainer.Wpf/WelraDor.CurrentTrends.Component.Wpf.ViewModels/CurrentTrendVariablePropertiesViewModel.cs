using System;
using System.Collections.Generic;
using WelraDor.Common.FormattingValue;
using WelraDor.Common.TrendPlots;

namespace WelraDor.CurrentTrends.Component.Wpf.ViewModels
{
    /// <summary>
    /// Окно свойств переменной тренда: цвет, вид линии, ось, пределы шкалы и формат правят переменную напрямую.
    /// </summary>
    public sealed class CurrentTrendVariablePropertiesViewModel
    {
        public CurrentTrendVariablePropertiesViewModel(CurrentTrendVariableViewModel variable)
        {
            Variable = variable;
        }

        public CurrentTrendVariableViewModel Variable { get; }

        public IEnumerable<TrendLineStyle> LineStyles => Enum.GetValues<TrendLineStyle>();

        public IEnumerable<FixedPointFormatSpecifiers> Formats => Enum.GetValues<FixedPointFormatSpecifiers>();
    }
}
