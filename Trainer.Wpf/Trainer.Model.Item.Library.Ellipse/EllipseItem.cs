/*
 * Stores an ellipse's fill and stroke settings as a serializable form item and creates its view
 * model on first request. It saves itself as XML when it has a file name and produces copies that
 * carry the same settings.
 */
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Ellipse.ViewModel;

namespace Trainer.Model.Item.Library.Ellipse
{
    [System.Serializable]
    public sealed class EllipseItem : ModelFormItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        [XLSheetColumn(14, Header = "Цвет заливки")]
        public Color BackgroundColor { get; set; }

        [XLSheetColumn(15, Header = "Цвет рамки")]
        public Color StrokeColor { get; set; }
        public double StrokeLength { get; set; }
        public double SpaceLength { get; set; }
        public PenLineCap StrokeDashCap { get; set; }
        public double StrokeThickness { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The view model is built on the first read and cached. A value set here replaces the
            // cached one and is returned from then on.
            get => _viewModel ?? (_viewModel = new EllipseViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "Ellipse";

        public EllipseItem()
        {
            // ItemName's initializer runs before this body, so Name starts as Ellipse.
            Name = ItemName;
            StrokeColor = Colors.Black;
            StrokeLength = 1;
            SpaceLength = 1;
            StrokeThickness = 1;
        }

        public override void Save()
        {
            // With a null or empty FileName, Save does nothing.
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // The new instance first gets the constructor defaults, which the initializer then
            // overwrites with this item's values before CopyTo receives it.
            EllipseItem copy = new EllipseItem
            {
                BackgroundColor = BackgroundColor,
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
