/*
 * Supplies the XAML designer with a 75 by 25 sample button labelled "Button": black 12-point Segoe
 * UI text in normal weight and style, a 1-thick black border and release click mode. Here the font
 * properties are typed WPF values, whereas ButtonItem stores them as strings that ButtonViewModel
 * converts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Button.ViewModel.Design
{
   public sealed class ButtonViewModelDesign : BaseFormItemViewModel
   {
      public ClickMode ButtonClickMode { get; set; }
      public Color BorderColor { get; set; }
      public double BorderThickness { get; set; }
      public string Text { get; set; }
      public Color TextColor { get; set; }
      public FontFamily FontFamilyName { get; set; }
      public double FontSize { get; set; }
      public FontWeight TextFontWeight { get; set; }
      public FontStyle TextFontStyle { get; set; }

      public ButtonViewModelDesign()
      {
         ItemWidth  = 75;
         ItemHeight = 25;
         // The designer fill is Fuchsia, while a new ButtonItem starts with a Gray background.
         ItemColor  = Colors.Fuchsia;
         Text       = "Button";

         TextColor       = Colors.Black;
         FontFamilyName  = new FontFamily( "Segoe UI" );
         FontSize        = 12;
         TextFontWeight  = FontWeights.Normal;
         TextFontStyle   = FontStyles.Normal;

         ButtonClickMode  = ClickMode.Release;
         BorderColor      = Colors.Black;
         BorderThickness  = 1;
      }

      public override string ToString() => "Button";
   }
}
