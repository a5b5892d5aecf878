/*
 * Runtime view model for the ellipse state item that exposes its stroke settings for binding on
 * top of the discrete-state base. Each stroke property reads and writes the item directly and
 * raises a change notice. StrokeDashArray is computed afresh on every read from StrokeLength and
 * SpaceLength, so the setters of those two also announce it. The constructor then runs viewer or
 * editor setup depending on the global flags.
 */
using System;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;
using System.IO;
using System.Windows.Media;

namespace Trainer.Model.Item.Library.EllipseState.ViewModel
{
    /// <summary>
    /// ViewModel для EllipseStateItem.
    /// </summary>
    public sealed class EllipseStateViewModel : FormDiscreteStateItemViewModel
    {
        #region Private fields.
        private readonly EllipseStateItem _ellipseStateItem;
        #endregion

        #region Public properties.
        public Color StrokeColor 
        {
            get => _ellipseStateItem.StrokeColor;
            set
            {
                _ellipseStateItem.StrokeColor = value;
                OnPropertyChanged(nameof(StrokeColor));
            }
        }

        public double StrokeLength 
        { 
            get => _ellipseStateItem.StrokeLength;
            set
            {
                _ellipseStateItem.StrokeLength = value;
                OnPropertyChanged(nameof(StrokeLength));
                // StrokeDashArray has no setter of its own, so this notice is how bindings learn
                // that the dash pattern changed.
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public double SpaceLength 
        { 
            get => _ellipseStateItem.SpaceLength;
            set
            {
                _ellipseStateItem.SpaceLength = value;
                OnPropertyChanged(nameof(SpaceLength));
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public PenLineCap StrokeDashCap 
        { 
            get => _ellipseStateItem.StrokeDashCap;
            set
            {
                _ellipseStateItem.StrokeDashCap = value;
                OnPropertyChanged(nameof(StrokeDashCap));
            }
        }
        public double StrokeThickness 
        { 
            get => _ellipseStateItem.StrokeThickness;
            set
            {
                _ellipseStateItem.StrokeThickness = value;
                OnPropertyChanged(nameof(StrokeThickness));
            }
        }

        public DoubleCollection StrokeDashArray => GetStrokeDashArray();
        #endregion
        #region Constructor.
        public EllipseStateViewModel(EllipseStateItem ellipseStateItem) : base(ellipseStateItem)
        {
           // The null check throws at once instead of letting every later property access fail.
           _ellipseStateItem = ellipseStateItem ?? throw new ArgumentNullException("EllipseStateViewModel argument ellipseStateItem is null.");

            // The two flags are checked separately, so both setups run if both are set and neither
            // runs if neither is.
            if (BaseViewModel.UsedInViewer)
                InitView();

            if (BaseViewModel.UsedInEditor)
                InitEdit();
        }
        #endregion

        #region Public methods.
        public override BaseFormItemViewModel Copy()
        {
            // The item is copied first and a new view model wraps the copy, so the new view model
            // edits a separate item.
            return new EllipseStateViewModel(_ellipseStateItem.Copy() as EllipseStateItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of formFileName is used, so the new item is placed in the
            // folder that holds the form file.
            return ModelFormItem.New<EllipseStateItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _ellipseStateItem.ItemName;
        }

        public DoubleCollection GetStrokeDashArray()
        {
            // Builds a new two-element collection on each call; for example, lengths 4 and 2 give
            // {4, 2}, a dash followed by a gap, which WPF measures in multiples of
            // StrokeThickness.
            return new DoubleCollection(new double[] { StrokeLength, SpaceLength });
        }
        #endregion
    }
}
