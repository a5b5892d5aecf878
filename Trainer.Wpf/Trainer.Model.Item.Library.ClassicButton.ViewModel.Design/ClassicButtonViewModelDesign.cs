/*
 * Provides the XAML designer with a sample classic button that repeats the defaults of
 * ClassicButtonItem: 105 by 25, the same hex background, 13-point Microsoft YaHei UI in ExtraBold,
 * normal style and release click mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ClassicButton.ViewModel.Design
{
   public class ClassicButtonViewModelDesign : BaseFormItemViewModel
   {
      public ClickMode ButtonClickMode { get; set; }
      public string Text { get; set; }
      public Color TextColor { get; set; }
      public FontFamily FontFamilyName { get; set; }
      public double FontSize { get; set; }
      public FontWeight TextFontWeight { get; set; }
      public FontStyle TextFontStyle { get; set; }

      public ClassicButtonViewModelDesign()
      {
         ItemWidth   = 105;
         ItemHeight  = 25;
         Text        = "ClassicButton";

         // ColorConverter parses the hex string into a Color; the cast is needed because
         // ConvertFromString returns object.
         ItemColor       = (Color)ColorConverter.ConvertFromString( "#d4d0c8" );
         FontFamilyName  = new FontFamily( "Microsoft YaHei UI" );
         FontSize        = 13;
         TextFontWeight  = FontWeights.ExtraBold;
         TextFontStyle   = FontStyles.Normal;
         ButtonClickMode = ClickMode.Release;
      }

      public override string ToString() => "ClassicButton";
   }
}
