/*
 * Holds the saved settings of a plain button element: click mode, background, border, caption and
 * font. ButtonViewModel exposes BackgroundColor as ItemColor and turns the font strings into WPF
 * types. It reads FontFamilyName through new FontFamily and the weight and style through
 * FontHelper, and writes all three back with ToString. Copy duplicates every property declared
 * here and then calls CopyTo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Button.ViewModel;

namespace Trainer.Model.Item.Library.Button
{
   [Serializable]
   public sealed class ButtonItem : ModelFormItem
   {
      [XmlIgnore]
      private IFormItemViewModel _viewModel;

      /// <summary>
      /// Each marked property carries a sheet column number and a header. BorderThickness and the
      /// four font properties carry none.
      /// </summary>
      [XLSheetColumn( 14, Header = "Режим генерации события Click" )]
      public ClickMode ButtonClickMode { get; set; }
      [XLSheetColumn( 15, Header = "Цвет фона кнопки" )]
      public Color BackgroundColor { get; set; }
      [XLSheetColumn( 16, Header = "Цвет рамки кнопки" )]
      public Color BorderColor { get; set; }
      public double BorderThickness { get; set; }

      [XLSheetColumn( 17, Header = "Текст" )]
      public string Text { get; set; }
      [XLSheetColumn( 18, Header = "Цвет текста" )]
      public Color TextColor { get; set; }
      public string FontFamilyName { get; set; }
      public double FontSize { get; set; }
      /// <summary>
      /// Weight and style are kept as names, such as the text FontWeights.Normal.ToString()
      /// returns, so they serialize as plain strings. ButtonViewModel parses them back with
      /// FontHelper.
      /// </summary>
      public string TextFontWeight { get; set; }
      public string TextFontStyle { get; set; }

      [XmlIgnore]
      public override IFormItemViewModel ViewModel
      {
         get => _viewModel ?? ( _viewModel = new ButtonViewModel( this ) );
         set => _viewModel = value;
      }

      [XmlIgnore]
      public override string ItemName { get; } = "Button";

      public ButtonItem()
      {
         // заполнение всех полей элемента значения по умолчанию.
         Name = ItemName;

         // The caption starts as ItemName, so a new button reads "Button".
         Text             = ItemName;
         TextColor        = Colors.Black;
         FontFamilyName   = "Segoe UI";
         FontSize         = 12;
         TextFontWeight   = FontWeights.Normal.ToString();
         TextFontStyle    = FontStyles.Normal.ToString();
         ButtonClickMode  = ClickMode.Release;
         BackgroundColor  = Colors.Gray;
         BorderColor      = Colors.Black;
         BorderThickness  = 1;
      }

      #region [ ===== Interface IEquipment implementation ===== ]

      /// <summary>
      /// Nothing is written when FileName is null or empty; otherwise the item is serialized to
      /// that file as a ModelFormItem.
      /// </summary>
      public override void Save() { if( !string.IsNullOrEmpty( FileName ) ) SerializeHelperXML.Serialize( this, typeof( ModelFormItem ), FileName ); }

      public override ModelFormItem Copy()
      {
         var item = new ButtonItem
         {
            Text = Text,
            TextColor = TextColor,
            FontFamilyName = FontFamilyName,
            FontSize = FontSize,
            TextFontWeight = TextFontWeight,
            TextFontStyle = TextFontStyle,
            ButtonClickMode = ButtonClickMode,
            BackgroundColor = BackgroundColor,
            BorderColor = BorderColor,
            BorderThickness = BorderThickness
         };

         CopyTo( item );
         return item;
      }

      #endregion
   }
}
