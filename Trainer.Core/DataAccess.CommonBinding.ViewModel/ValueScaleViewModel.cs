/*
 * Wraps a ValueScale so a binding's bounds, unit and format can be edited. Each setter writes
 * straight through to the wrapped scale and then raises PropertyChanged. CopyFrom builds a
 * separate view model over a copied scale.
 */
using Shared.MvvmHelpers;

namespace DataAccess.CommonBinding.ViewModel
{
    /// <summary>
    /// Модель представления шкалы значения привязки: границы, единица измерения и формат.
    /// </summary>
    public class ValueScaleViewModel : ViewModelBase
    {
        private readonly ValueScale _scale;

        public ValueScaleViewModel(ValueScale scale)
        {
            _scale = scale;
        }

        public double Maximum
        {
            get => _scale.Maximum;
            // The setters bypass SetValue, so they notify on every set, even when the value is
            // unchanged.
            set { _scale.Maximum = value; OnPropertyChanged(); }
        }

        public double Minimum
        {
            get => _scale.Minimum;
            set { _scale.Minimum = value; OnPropertyChanged(); }
        }

        public string MeasureUnit
        {
            get => _scale.MeasureUnit;
            set { _scale.MeasureUnit = value; OnPropertyChanged(); }
        }

        public string Format
        {
            get => _scale.Format;
            set { _scale.Format = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The new view model wraps the scale returned by Copy, not the instance held by other.
        /// </summary>
        public static ValueScaleViewModel CopyFrom(ValueScaleViewModel other)
        {
            return new ValueScaleViewModel(other._scale.Copy());
        }
    }
}
