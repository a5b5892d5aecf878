/*
 * Holds stroke settings for an ellipse whose five state colors come from the discrete-state base.
 * It serializes as the base item type, builds its view model lazily and copies its stroke settings
 * into new instances.
 */
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.EllipseState.ViewModel;

namespace Trainer.Model.Item.Library.EllipseState
{
    [System.Serializable]
    public sealed class EllipseStateItem : ModelFormDiscreteStateItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        /// <summary>
        /// This property uses column index 39, while the plain ellipse uses 15 and the ellipse
        /// switch uses 16 for the same header.
        /// </summary>
        [XLSheetColumn(39, Header = "Цвет рамки")]
        public Color StrokeColor { get; set; }
        public double StrokeLength { get; set; }
        public double SpaceLength { get; set; }
        public PenLineCap StrokeDashCap { get; set; }
        public double StrokeThickness { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            get => _viewModel ?? (_viewModel = new EllipseStateViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "Ellipse State";

        /// <summary>
        /// Sets the five state colors in order: green, yellow, white, blue-violet and transparent
        /// for Color1 to Color5. Name becomes Ellipse State, taken from the already-initialized
        /// ItemName.
        /// </summary>
        public EllipseStateItem()
        {
            Name = ItemName;
            StrokeColor = Colors.Black;
            StrokeLength = 1;
            SpaceLength = 1;
            StrokeThickness = 1;
            Color1 = Colors.Green;
            Color2 = Colors.Yellow;
            Color3 = Colors.White;
            Color4 = Colors.BlueViolet;
            Color5 = Colors.Transparent;
        }

        public override void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // Only the stroke values are set in the initializer. Color1 to Color5 on the copy hold
            // the constructor defaults unless CopyTo changes them.
            EllipseStateItem copy = new EllipseStateItem
            {
                StrokeColor = StrokeColor,
                StrokeLength = StrokeLength,
                SpaceLength = SpaceLength,
                StrokeDashCap = StrokeDashCap,
                StrokeThickness = StrokeThickness
            };
            CopyTo(copy);
            return copy;
        }
    }
}
