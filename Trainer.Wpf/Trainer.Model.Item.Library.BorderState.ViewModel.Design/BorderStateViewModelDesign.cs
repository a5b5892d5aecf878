/*
 * Gives the XAML designer a border-state element with the same defaults as BorderStateItem: a 42
 * by 53 size, a red Color1 and a 3-thick stroke whose dash pattern is a dash of 1 with no gap.
 */
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.BorderState.ViewModel.Design
{
   public sealed class BorderStateViewModelDesign : BaseFormDiscreteStateItemViewModel
   {
      public double RadiusX { get; set; }
      public double RadiusY { get; set; }
      public double StrokeLength { get; set; }
      public double SpaceLength { get; set; }
      public PenLineCap StrokeDashCap { get; set; }
      public double StrokeThickness { get; set; }

      public BorderStateViewModelDesign()
      {
         // BorderStateViewModel builds its dash array as {StrokeLength, SpaceLength}, here {1, 0}.
         // WPF scales these by the thickness of 3 to a dash of 3 and a gap of 0, so the line is
         // drawn unbroken.
         StrokeLength     = 1;
         SpaceLength      = 0;
         StrokeThickness  = 3;

         Color1           = Colors.Red;
         Color2           = Colors.Transparent;
         Color3           = Colors.Transparent;
         Color4           = Colors.Transparent;
         Color5           = Colors.Transparent;

         // Переопределяем поля базового класса
         ItemWidth  = 42;           // ширина элемента.
         ItemHeight = 53;           // высота элемента.

         ItemColor  = DefaultColors.DefaultColor;
         ItemValue1 = 1;
         ItemValue2 = 0;
         ItemValue3 = 0;
         ItemValue4 = 0;
         ItemValue5 = 0;
      }

      public override string ToString() => "Border State";
   }
}
