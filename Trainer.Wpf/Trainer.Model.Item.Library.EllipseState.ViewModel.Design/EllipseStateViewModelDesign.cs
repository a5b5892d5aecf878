/*
 * Design-time view model for the ellipse state item, with sample stroke, size and colour settings
 * so designer previews have something to draw. It pairs five state colours with five item values,
 * and only the first value is set to 1. The stroke defaults of length, gap and thickness 1 with a
 * black colour give a thin, evenly dashed outline around a 150 by 150 item.
 */
using Trainer.Model.Item.ViewModel;
using System.Windows.Media;

namespace Trainer.Model.Item.Library.EllipseState.ViewModel.Design
{
    public sealed class EllipseStateViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        public Color StrokeColor 
        { 
            get; 
            set; 
        }

        public double StrokeLength 
        { 
            get; 
            set; 
        }

        public double SpaceLength 
        { 
            get; 
            set; 
        }

        public PenLineCap StrokeDashCap 
        { 
            get; 
            set; 
        }

        public double StrokeThickness 
        { 
            get; 
            set; 
        }

        public override string ToString()
        {
            return "Ellipse State";
        }

        public EllipseStateViewModelDesign()
        {
            StrokeColor = Colors.Black;
            StrokeLength = 1;
            SpaceLength = 1;
            StrokeThickness = 1;

            Color1 = Colors.Green;
            Color2 = Colors.Yellow;
            Color3 = Colors.White;
            Color4 = Colors.BlueViolet;
            Color5 = Colors.Transparent;

            ItemWidth = 150;
            ItemHeight = 150;
            ItemColor = DefaultColors.DefaultColor;

            ItemValue1 = 1; // Green - true
            ItemValue2 = 0; // Yellow
            ItemValue3 = 0; // White
            ItemValue4 = 0; // BlueViolet
            ItemValue5 = 0; // Transparent
        }
    }
}
