using Microsoft.Expression.Media;
using System.IO;
using Trainer.CustomEventArgs;
using Trainer.Helpers;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.BlockArrowAnalog.ViewModel
{
    /// <summary>
    /// Wraps a BlockArrowAnalogItem. Every property except ItemState reads and writes straight
    /// through to the item, so the item holds the stored values.
    /// </summary>
    public sealed class BlockArrowAnalogViewModel : FormStateItemViewModel
    {
        #region Fields

        private readonly BlockArrowAnalogItem _blockArrowAnalogItem;

        #endregion                        

        #region Свойства

        public System.Windows.Media.Color StrokeColor
        {
            get => _blockArrowAnalogItem.StrokeColor;
            set
            {
                _blockArrowAnalogItem.StrokeColor = value;
                OnPropertyChanged("StrokeColor");
            }
        }

        public double StrokeThickness
        {
            get => _blockArrowAnalogItem.StrokeThickness;

            set
            {
                _blockArrowAnalogItem.StrokeThickness = value;
                OnPropertyChanged("StrokeThickness");
            }
        }

        public double StrokeLength
        {
            get => _blockArrowAnalogItem.StrokeLength;
            set
            {
                _blockArrowAnalogItem.StrokeLength = value;

                OnPropertyChanged("StrokeLength");
                // StrokeDashArray is computed from StrokeLength and SpaceLength, so a change to
                // either must also notify it, or bound dashes keep the old pattern.
                OnPropertyChanged("StrokeDashArray");
            }
        }

        public double SpaceLength
        {
            get => _blockArrowAnalogItem.SpaceLength;
            set
            {
                _blockArrowAnalogItem.SpaceLength = value;

                OnPropertyChanged("SpaceLength");
                OnPropertyChanged("StrokeDashArray");
            }
        }

        public System.Windows.Media.PenLineCap StrokeDashCap
        {
            get => _blockArrowAnalogItem.StrokeDashCap;

            set
            {
                _blockArrowAnalogItem.StrokeDashCap = value;
                OnPropertyChanged("StrokeDashCap");
            }
        }

        /// <summary>
        /// Builds a new collection on every read. For example, StrokeLength 4 and SpaceLength 2
        /// give {4, 2}.
        /// </summary>
        public System.Windows.Media.DoubleCollection StrokeDashArray => GetStrokeDashArray();

        public double BodySize
        {
            get => _blockArrowAnalogItem.BodySize;

            set
            {
                _blockArrowAnalogItem.BodySize = value;
                OnPropertyChanged("BodySize");
            }
        }

        public double HeadAngle
        {
            get => _blockArrowAnalogItem.HeadAngle;

            set
            {
                _blockArrowAnalogItem.HeadAngle = value;
                OnPropertyChanged("HeadAngle");
            }
        }

        public ArrowOrientation Orientation
        {
            get => _blockArrowAnalogItem.Orientation;

            set
            {
                _blockArrowAnalogItem.Orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        public override State ItemState
        {
            get => _itemState;
            set
            {
                // SetValue runs first so the switch sees the new state. Hi and Lo share
                // AlarmColor, HiHi and LoLo share DangerColor, and any unlisted state shows gray.
                SetValue<State>(ref _itemState, value, "ItemState");
                switch (_itemState)
                {
                    case State.Normal:
                        ItemColor = NormalColor;
                        break;
                    case State.Hi:
                        ItemColor = AlarmColor;
                        break;
                    case State.Lo:
                        ItemColor = AlarmColor;
                        break;
                    case State.HiHi:
                        ItemColor = DangerColor;
                        break;
                    case State.LoLo:
                        ItemColor = DangerColor;
                        break;
                    case State.Failure:
                        ItemColor = FailureColor;
                        break;
                    case State.Invalid:
                        ItemColor = InvalidColor;
                        break;
                    default:
                        ItemColor = System.Windows.Media.Colors.Gray;
                        break;
                }
            }
        }

        /// <summary>
        /// This item never reports a PID value.
        /// </summary>
        public override bool IsPIDValue => false;


        #endregion
        #region Constructor

        public BlockArrowAnalogViewModel(BlockArrowAnalogItem blockArrowAnalogItem)
          : base(blockArrowAnalogItem)
        {
            // A null item is rejected here because every property dereferences it.
            _blockArrowAnalogItem = blockArrowAnalogItem ?? throw new System.ArgumentNullException("BlockArrowAnalogViewModel argument blockArrowAnalogItem is null.");
        }

        #endregion

        /// <summary>
        /// Wraps a copy of the model item in a new view model instead of reusing this item.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new BlockArrowAnalogViewModel(_blockArrowAnalogItem.Copy() as BlockArrowAnalogItem);

        /// <summary>
        /// The new item is created in the folder that holds the form file, not at the file path
        /// itself.
        /// </summary>
        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<BlockArrowAnalogItem>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _blockArrowAnalogItem.ItemName;

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Each value read from the main binding is turned into a double and classified by
            // Processing. The resulting state picks the color.
            ItemState = Processing(args.ToDouble());
        }

        public System.Windows.Media.DoubleCollection GetStrokeDashArray()
        {
            return new System.Windows.Media.DoubleCollection(new double[2] { StrokeLength, SpaceLength });
        }
    }
}
