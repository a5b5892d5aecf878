using System.Windows.Media;
using Microsoft.Expression.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.BlockArrow.ViewModel.Design
{
    public sealed class BlockArrowViewModelDesign : BaseFormDiscreteStateItemViewModel
    {
        #region New

        //Окружение
        public System.Windows.Media.Color StrokeColor { get; set; }

        public double StrokeThickness { get; set; }
        
        public double StrokeLength { get; set; }

        public double SpaceLength { get; set; }

        public PenLineCap StrokeDashCap { get; set; }                                       

        //Стрелка
        public double BodySize { get; set; }

        public double HeadAngle { get; set; }

        public ArrowOrientation Orientation { get; set; }

        public BlockArrowViewModelDesign()
        {            
            StrokeColor = Colors.Black;
            StrokeThickness = 0.9;           
            // StrokeLength 1.0 with SpaceLength 0.0 forms a dash pattern with no gaps, so the
            // preview border is drawn solid.
            StrokeLength = 1.0;
            SpaceLength = 0.0;                      
            BodySize = 0.43;
            HeadAngle = 45.0;
            StrokeDashCap = PenLineCap.Flat;
            // Orientation comes from ArrowOrientation in Microsoft.Expression.Media; Right is also
            // the item's default.
            Orientation = ArrowOrientation.Right;
            Color1 = Colors.Red;
            Color2 = Colors.Transparent;
            Color3 = Colors.Transparent;
            Color4 = Colors.Transparent;
            Color5 = Colors.Transparent;
            ItemWidth = 38.0;
            ItemHeight = 14.0;
            ItemColor = DefaultColors.DefaultColor;
            ItemValue1 = 1;
            ItemValue2 = 0;
            ItemValue3 = 0;
            ItemValue4 = 0;
            ItemValue5 = 0;
        }

        #endregion

        /// <summary>
        /// A fixed label, since there is no model item to read a name from.
        /// </summary>
        public override string ToString() => "BlockArrow";
    }
}
