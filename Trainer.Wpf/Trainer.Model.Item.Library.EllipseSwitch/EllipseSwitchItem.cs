/*
 * Keeps an on/off ellipse's stroke settings on top of the switch base item and builds its view
 * model on first read. It serializes as the base item type when a file name is set and copies its
 * stroke settings into new instances.
 */
using System.Windows.Media;
using System.Xml.Serialization;

using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.EllipseSwitch.ViewModel;

namespace Trainer.Model.Item.Library.EllipseSwitch
{
    [System.Serializable]
    public sealed class EllipseSwitchItem : ModelFormSwitchItem
    {
        [XmlIgnore]
        private IFormItemViewModel _viewModel;

        [XLSheetColumn(16, Header = "Цвет рамки")]
        public Color StrokeColor { get; set; }
        public double StrokeLength { get; set; }
        public double SpaceLength { get; set; }
        public PenLineCap StrokeDashCap { get; set; }
        public double StrokeThickness { get; set; }

        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // The view model is created with this item on the first read and cached. The setter
            // replaces the cached view model.
            get => _viewModel ?? (_viewModel = new EllipseSwitchViewModel(this));
            set => _viewModel = value;
        }

        [XmlIgnore]
        public override string ItemName { get; } = "Ellipse Switch";

        public EllipseSwitchItem()
        {
            Name = ItemName;
            StrokeColor = Colors.Black;
            StrokeLength = 1;
            SpaceLength = 1;
            StrokeThickness = 1;
            // On is green and off is orange-red. These inherited colors are set after Name, which
            // ItemName has already initialized to Ellipse Switch.
            OnColor = Colors.Green;
            OffColor = Colors.OrangeRed;
        }

        public override void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
        }

        public override ModelFormItem Copy()
        {
            // Stroke values go in the initializer. CopyTo then receives the new instance before it
            // is returned.
            EllipseSwitchItem copy = new EllipseSwitchItem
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
