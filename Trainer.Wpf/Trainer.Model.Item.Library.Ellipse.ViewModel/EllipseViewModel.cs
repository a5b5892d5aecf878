/*
 * Wraps an ellipse item for binding: each fill and stroke property reads from and writes to the
 * item, then raises a change notice. The dash pattern is not stored; it is rebuilt from the stroke
 * and gap lengths on each read. Copy wraps a copy of the item, and NewItem creates a new item
 * beside the form file.
 */
using System;
using System.IO;
using System.Windows.Media;

using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Ellipse.ViewModel
{
    public sealed class EllipseViewModel : FormItemViewModel
    {
        private readonly EllipseItem _ellipseItem;

        /// <summary>
        /// Maps the base fill color onto the item's BackgroundColor, so ItemColor and the item's
        /// fill are one value.
        /// </summary>
        public override Color ItemColor
        {
            get => _ellipseItem.BackgroundColor;
            set
            {
                _ellipseItem.BackgroundColor = value;
                OnPropertyChanged(nameof(ItemColor));
            }
        }

        public Color StrokeColor
        {
            get => _ellipseItem.StrokeColor;
            set
            {
                _ellipseItem.StrokeColor = value;
                OnPropertyChanged(nameof(StrokeColor));
            }
        }

        public double StrokeLength
        {
            get => _ellipseItem.StrokeLength;
            set
            {
                _ellipseItem.StrokeLength = value;
                OnPropertyChanged(nameof(StrokeLength));
                // StrokeDashArray has no setter, so without this notice a bound view would keep
                // the old dash pattern.
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public double SpaceLength
        {
            get => _ellipseItem.SpaceLength;
            set
            {
                _ellipseItem.SpaceLength = value;
                OnPropertyChanged(nameof(SpaceLength));
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public PenLineCap StrokeDashCap
        {
            get => _ellipseItem.StrokeDashCap;
            set
            {
                _ellipseItem.StrokeDashCap = value;
                OnPropertyChanged(nameof(StrokeDashCap));
            }
        }

        public double StrokeThickness
        {
            get => _ellipseItem.StrokeThickness;
            set
            {
                _ellipseItem.StrokeThickness = value;
                OnPropertyChanged(nameof(StrokeThickness));
            }
        }

        public DoubleCollection StrokeDashArray => GetStrokeDashArray();

        public EllipseViewModel(EllipseItem ellipseItem) : base(ellipseItem)
        {
            _ellipseItem = ellipseItem ?? throw new ArgumentNullException($"EllipseViewModel argument ellipseItem is null.");
        }

        public override BaseFormItemViewModel Copy()
        {
            return new EllipseViewModel(_ellipseItem.Copy() as EllipseItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Creates the new ellipse item in the folder of the form file; for forms/main.xml that
            // folder is forms.
            return ModelFormItem.New<EllipseItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _ellipseItem.ItemName;
        }

        /// <summary>
        /// Builds a new two-entry collection on each call, dash then gap. WPF reads these entries
        /// as multiples of StrokeThickness, so lengths 4 and 2 with thickness 1 draw 4-unit dashes
        /// separated by 2-unit gaps.
        /// </summary>
        public DoubleCollection GetStrokeDashArray()
        {
            return new DoubleCollection(new[] { StrokeLength, SpaceLength });
        }
    }
}
