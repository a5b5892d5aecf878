/*
 * XML-serializable model for an analog block arrow, a state item whose colour is chosen by state
 * (Normal, Alarm, Danger, Failure, Invalid) rather than by numbered colours. It has the same
 * stroke, dash and arrow-shape properties as the discrete block arrow. Its view model is a
 * BlockArrowAnalogViewModel created lazily on first access and excluded from serialization. Save
 * writes the item to FileName through the XML helper, and Copy sets this class's own properties on
 * a new instance and then calls the inherited CopyTo.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Expression.Media;
using Shared.Other;
using Trainer.CustomAttributes;
using System.Windows.Media;

namespace Trainer.Model.Item.Library.BlockArrowAnalog
{
    [Serializable]
    public sealed class  BlockArrowAnalogItem : ModelFormStateItem
    {
        #region Fields

        [XmlIgnore]
        private Trainer.Model.Item.Interfaces.IFormItemViewModel _viewModel;

        #endregion
        #region Свойства                

        /// <summary>
        /// The spreadsheet column attribute uses a different index than the one on the discrete
        /// block arrow's border colour.
        /// </summary>
        [XLSheetColumn(25, Header = "Цвет рамки")]
        public System.Windows.Media.Color StrokeColor { get; set; }

        public double StrokeThickness { get; set; }

        public double StrokeLength { get; set; }

        public double SpaceLength { get; set; }

        public PenLineCap StrokeDashCap { get; set; }

        public double BodySize { get; set; }

        public double HeadAngle { get; set; }

        public ArrowOrientation Orientation { get; set; }

        #endregion

        [XmlIgnore]
        public override Trainer.Model.Item.Interfaces.IFormItemViewModel ViewModel
        {
            // Created and cached on first read; a value assigned through the setter replaces it.
            get => _viewModel ?? (_viewModel = new Trainer.Model.Item.Library.BlockArrowAnalog.ViewModel.BlockArrowAnalogViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "ArrowAnalog";

        #region Constructor

        public BlockArrowAnalogItem()
        {
            // Defaults to 30 by 30, which differs from the 38 by 14 used in the design-time
            // sample.
            ItemSize = new System.Windows.Size(30d, 30d);
            Name = ItemName;

            StrokeColor = System.Windows.Media.Colors.Black;
            // Stroke thickness and body size both start at 0, unlike the discrete block arrow,
            // which uses 0.9 and 0.43.
            StrokeThickness = 0.0d;
            BodySize = 0.0;
            HeadAngle = 45.0;
            StrokeDashCap = PenLineCap.Flat;
            Orientation = ArrowOrientation.Right;
            StrokeLength = 1.0d;
            SpaceLength = 0.0d;

            NormalColor = System.Windows.Media.Colors.White;
            AlarmColor = System.Windows.Media.Colors.Yellow;
            DangerColor = System.Windows.Media.Colors.Green;
            FailureColor = DefaultColors.FailureColor;
            InvalidColor = DefaultColors.InvalidColor;
        }


        #endregion

        public override void Save()
        {
            // Saving is skipped when FileName is null or empty.
            if (string.IsNullOrEmpty(FileName))
                return;
            // Serializes against the ModelFormItem base type.
            SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // Values in the initializer override the defaults that the parameterless constructor
            // has just set.
            BlockArrowAnalogItem copyBlockArrowAnalogItem = new BlockArrowAnalogItem
            {
                StrokeColor = StrokeColor,
                StrokeThickness = StrokeThickness,
                StrokeLength = StrokeLength,
                SpaceLength = SpaceLength,
                StrokeDashCap = StrokeDashCap,
                BodySize = BodySize,
                HeadAngle = HeadAngle,
                Orientation = Orientation
            };

            // Called after the arrow-specific values are set, on the new instance.
            CopyTo(copyBlockArrowAnalogItem);
            return copyBlockArrowAnalogItem;
        }
    }
}
