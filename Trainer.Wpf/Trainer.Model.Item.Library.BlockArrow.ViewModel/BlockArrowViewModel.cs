/*
 * Runtime view model for a block arrow item. Each property reads from and writes to the wrapped
 * BlockArrowItem, then raises PropertyChanged with its own name so bindings refresh.
 * StrokeDashArray is not stored; it is rebuilt from StrokeLength and SpaceLength on every read,
 * and the setters of those two properties also raise StrokeDashArray. The constructor keeps the
 * model, then runs viewer and editor setup according to global flags in BaseViewModel.
 */
using Microsoft.Expression.Media;
using System.IO;
using Trainer.Helpers;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.BlockArrow.ViewModel
{
    public sealed class BlockArrowViewModel : FormDiscreteStateItemViewModel
    {
        #region Fields

        /// <summary>
        /// The same object is handed to the base constructor; this typed reference gives access to
        /// the block-arrow-specific properties.
        /// </summary>
        private readonly BlockArrowItem _blockArrowItem;

        #endregion                        

        #region Свойства

        public System.Windows.Media.Color StrokeColor
        {
            get => _blockArrowItem.StrokeColor;
            set
            {
                _blockArrowItem.StrokeColor = value;
                OnPropertyChanged("StrokeColor");
            }
        }

        public double StrokeThickness
        {
            get => _blockArrowItem.StrokeThickness;

            set
            {
                _blockArrowItem.StrokeThickness = value;
                OnPropertyChanged("StrokeThickness");
            }
        }

        public double StrokeLength
        {
            get => _blockArrowItem.StrokeLength;
            set
            {
                _blockArrowItem.StrokeLength = value;
               
                // StrokeDashArray is derived from this value, so it is raised as well; without
                // that, a bound dash pattern would keep showing the old lengths.
                OnPropertyChanged("StrokeLength");
                OnPropertyChanged("StrokeDashArray");
            }
        }
        
        public double SpaceLength
        {
            get => _blockArrowItem.SpaceLength;
            set
            {
                _blockArrowItem.SpaceLength = value;
               
                OnPropertyChanged("SpaceLength");
                // Raised for the same reason as in StrokeLength: the derived dash array depends on
                // this value.
                OnPropertyChanged("StrokeDashArray");                
            }
        }

        public System.Windows.Media.PenLineCap StrokeDashCap
        {
            get => _blockArrowItem.StrokeDashCap;

            set
            {
                _blockArrowItem.StrokeDashCap = value;
                OnPropertyChanged("StrokeDashCap");
            }
        }
        
        /// <summary>
        /// Computed on each read with no backing field, so it only refreshes in the UI when a
        /// change notification for it is raised.
        /// </summary>
        public System.Windows.Media.DoubleCollection StrokeDashArray => GetStrokeDashArray();        

        public double BodySize
        {
            get => _blockArrowItem.BodySize;

            set
            {
                _blockArrowItem.BodySize = value;
                OnPropertyChanged("BodySize");
            }
        }

        public double HeadAngle
        {
            get => _blockArrowItem.HeadAngle;

            set
            {
                _blockArrowItem.HeadAngle = value;
                OnPropertyChanged("HeadAngle");
            }
        }

        public ArrowOrientation Orientation
        {
            get => _blockArrowItem.Orientation;

            set
            {
                _blockArrowItem.Orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        #endregion
        #region Constructor

        public BlockArrowViewModel(BlockArrowItem blockArrowItem)
          : base(blockArrowItem)
        {
            // Throws ArgumentNullException when no item is passed; this check runs after the base
            // constructor has already received the argument.
            _blockArrowItem = blockArrowItem ?? throw new System.ArgumentNullException("BlockArrowViewModel argument blockArrowItem is null.");

            // When both flags are set, InitView runs first and InitEdit after it.
            if (BaseViewModel.UsedInViewer)
                InitView();
            if (!BaseViewModel.UsedInEditor)
                return;
            InitEdit();
        }

        #endregion

        /// <summary>
        /// Copies the model before wrapping it, so the new view model edits its own BlockArrowItem.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new BlockArrowViewModel(_blockArrowItem.Copy() as BlockArrowItem);

        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<BlockArrowItem>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _blockArrowItem.ItemName;

        /// <summary>
        /// Builds a new two-entry collection each call, in the order StrokeLength then SpaceLength.
        /// Example: with defaults 1.0 and 0.0 the result is {1, 0}, a dash with no gap, which draws
        /// a solid line; with 2.0 and 1.0 it is {2, 1}. WPF scales these entries by the stroke
        /// thickness.
        /// </summary>
        public System.Windows.Media.DoubleCollection GetStrokeDashArray()
        {
            return new System.Windows.Media.DoubleCollection(new double[2] {StrokeLength, SpaceLength });
        }
    }
}
