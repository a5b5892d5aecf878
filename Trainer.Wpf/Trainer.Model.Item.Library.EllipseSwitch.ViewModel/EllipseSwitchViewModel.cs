/*
 * Wraps an ellipse switch item for binding, passing each stroke property through to the item and
 * raising change notices. The dash pattern is rebuilt from the stroke and gap lengths on each
 * read, so both length setters also announce StrokeDashArray. The constructor picks its startup
 * steps from the static BaseViewModel mode flags, and Copy and NewItem create fresh switch items.
 */
using System;
using System.IO;
using System.Windows.Media;

using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.EllipseSwitch.ViewModel
{
    public sealed class EllipseSwitchViewModel : FormSwitchItemViewModel
    {
        private readonly EllipseSwitchItem _ellipseSwitchItem;

        public Color StrokeColor
        {
            get => _ellipseSwitchItem.StrokeColor;
            set
            {
                _ellipseSwitchItem.StrokeColor = value;
                OnPropertyChanged(nameof(StrokeColor));
            }
        }

        public double StrokeLength
        {
            get => _ellipseSwitchItem.StrokeLength;
            set
            {
                _ellipseSwitchItem.StrokeLength = value;
                OnPropertyChanged(nameof(StrokeLength));
                // StrokeDashArray is computed, not stored, so it needs its own notice whenever
                // either length changes.
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public double SpaceLength
        {
            get => _ellipseSwitchItem.SpaceLength;
            set
            {
                _ellipseSwitchItem.SpaceLength = value;
                OnPropertyChanged(nameof(SpaceLength));
                OnPropertyChanged(nameof(StrokeDashArray));
            }
        }

        public PenLineCap StrokeDashCap
        {
            get => _ellipseSwitchItem.StrokeDashCap;
            set
            {
                _ellipseSwitchItem.StrokeDashCap = value;
                OnPropertyChanged(nameof(StrokeDashCap));
            }
        }

        public double StrokeThickness
        {
            get => _ellipseSwitchItem.StrokeThickness;
            set
            {
                _ellipseSwitchItem.StrokeThickness = value;
                OnPropertyChanged(nameof(StrokeThickness));
            }
        }

        public DoubleCollection StrokeDashArray => GetStrokeDashArray();

        public EllipseSwitchViewModel(EllipseSwitchItem ellipseSwitchItem) : base(ellipseSwitchItem)
        {
            _ellipseSwitchItem = ellipseSwitchItem ?? throw new ArgumentNullException($"EllipseSwitchViewModel argument ellipseSwitchItem is null.");

            // The two flags are tested separately, so when both are true Init runs and the state
            // is also set to On.
            if (BaseViewModel.UsedInViewer)
                Init();
            // In the editor, the item is put in the On state.
            if (BaseViewModel.UsedInEditor)
                ItemSwitchState = SwitchState.On;
        }

        public override BaseFormItemViewModel Copy()
        {
            return new EllipseSwitchViewModel(_ellipseSwitchItem.Copy() as EllipseSwitchItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            return ModelFormItem.New<EllipseSwitchItem>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _ellipseSwitchItem.ItemName;
        }

        /// <summary>
        /// Returns a new collection on each call, holding stroke length then gap length. Values 2
        /// and 1 give a pattern of 2 then 1, which WPF scales by StrokeThickness.
        /// </summary>
        public DoubleCollection GetStrokeDashArray()
        {
            return new DoubleCollection(new[] { StrokeLength, SpaceLength });
        }
    }
}
