/*
 * XML-serializable model for a block arrow, a discrete-state item that adds border stroke, dash
 * lengths, arrow body size, head angle and orientation. Its view model is created lazily on first
 * access and is excluded from serialization. Save writes the item to FileName through the shared
 * XML helper. Copy sets the properties declared here on a new instance and then calls the
 * inherited CopyTo on it.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using Microsoft.Expression.Media;
using Shared.Other;
using Trainer.CustomAttributes;

namespace Trainer.Model.Item.Library.BlockArrow
{
    [Serializable]
    public sealed class BlockArrowItem : ModelFormDiscreteStateItem
    {
        #region Fields

        [XmlIgnore]
        private Trainer.Model.Item.Interfaces.IFormItemViewModel _viewModel;

        #endregion
        #region Свойства                

        /// <summary>
        /// The border colour carries a spreadsheet column attribute whose header reads "frame
        /// colour"; the other properties here carry none.
        /// </summary>
        [XLSheetColumn(39, Header = "Цвет рамки")]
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
            // Creates and caches a BlockArrowViewModel on first read; assigning the property
            // replaces the cached instance.
            get => _viewModel ?? (_viewModel = new Trainer.Model.Item.Library.BlockArrow.ViewModel.BlockArrowViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "BlockArrow";

        #region Constructor

        public BlockArrowItem()
        {
            // The default size is 38 by 14, the same as the design-time sample.
            ItemSize = new System.Windows.Size(38.0d, 14.0d);
            Name = ItemName;
               
            StrokeColor = System.Windows.Media.Colors.Black;
            StrokeThickness = 0.9d;
            BodySize = 0.43;
            HeadAngle = 45.0;
            StrokeDashCap = PenLineCap.Flat;
            Orientation = ArrowOrientation.Right;
            // A 1.0 dash with a 0.0 gap gives a solid border by default.
            StrokeLength = 1.0d;
            SpaceLength = 0.0d;
                                    
            Color1 = System.Windows.Media.Colors.Green; 
            Color2 = System.Windows.Media.Colors.Yellow; 
            Color3 = System.Windows.Media.Colors.White; 
            Color4 = System.Windows.Media.Colors.BlueViolet;
            Color5 = System.Windows.Media.Colors.Transparent;
        }

        #endregion

        public override void Save()
        {
            // With no file name set, nothing is written.
            if (string.IsNullOrEmpty(FileName))
                return;
            // Serializes against the ModelFormItem base type.
            SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // The object initializer runs after the constructor, so each copied value overrides
            // its constructor default.
            BlockArrowItem copyBlockArrowItem = new BlockArrowItem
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

            // CopyTo runs after the initializer on the new instance.
            CopyTo(copyBlockArrowItem);
            return copyBlockArrowItem;              
        }
    }
}
