/*
 * Holds the saved settings of a classic-styled button: click mode, background, caption and font.
 * Font family, weight and style are stored as strings that ClassicButtonViewModel converts to WPF
 * types. Unlike the other items, this class is not sealed, its view model field is protected and
 * it overrides CopyTo, so derived classes can reach the field and extend the copy. Copy fills a
 * new item through its initializer and then calls base.CopyTo directly. As a result, the override
 * below runs only when CopyTo is called on this type from elsewhere.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ClassicButton.ViewModel;

namespace Trainer.Model.Item.Library.ClassicButton
{
   [Serializable]
   public class ClassicButtonItem : ModelFormItem
   {
      [XmlIgnore]
      protected IFormItemViewModel _viewModel;

      [XLSheetColumn( 14, Header = "Режим генерации события Click" )]
      public ClickMode ButtonClickMode { get; set; }

      [XLSheetColumn( 15, Header = "Цвет кнопки" )]
      public Color BackgroundColor { get; set; }

      [XLSheetColumn( 16, Header = "Текст" )]
      public string Text { get; set; }
      [XLSheetColumn( 17, Header = "Цвет текста" )]
      public Color TextColor { get; set; }
      public string FontFamilyName { get; set; }
      public double FontSize { get; set; }
      public string TextFontWeight { get; set; }
      public string TextFontStyle { get; set; }

      [XmlIgnore]
      public override IFormItemViewModel ViewModel
      {
         // The view model is built on first read and cached in the protected field; the setter can
         // replace it or clear it.
         get => _viewModel ?? ( _viewModel = new ClassicButtonViewModel( this ) );
         set => _viewModel = value;
      }

      [XmlIgnore]
      public override string ItemName { get; } = "ClassicButton";


      public ClassicButtonItem()
      {
         // заполнение всех полей элемента значения по умолчанию.
         Name       = ItemName;    // Имя элемента
         ItemSize = new Size( 105, 25 );
         Text       = ItemName;

         TextColor        = Colors.Black;
         FontFamilyName   = "Microsoft YaHei UI";
         FontSize         = 13;
         TextFontWeight   = FontWeights.ExtraBold.ToString();
         TextFontStyle    = FontStyles.Normal.ToString();
         ButtonClickMode  = ClickMode.Release;
         BackgroundColor  = (Color)ColorConverter.ConvertFromString( "#d4d0c8" );
      }

      #region [ ===== Interface IEquipment implementation ===== ]

      /// <summary>
      /// Nothing is written when FileName is null or empty.
      /// </summary>
      public override void Save() { if( !string.IsNullOrEmpty( FileName ) ) SerializeHelperXML.Serialize( this, typeof( ModelFormItem ), FileName ); }

      public override ModelFormItem Copy()
      {
         var item = new ClassicButtonItem
         {
            Text = Text,
            TextColor = TextColor,
            FontFamilyName = FontFamilyName,
            FontSize = FontSize,
            TextFontWeight = TextFontWeight,
            TextFontStyle = TextFontStyle,
            ButtonClickMode = ButtonClickMode,
            BackgroundColor = BackgroundColor
         };

         base.CopyTo( item );

         return item;
      }

      /// <summary>
      /// Sets the eight properties declared here only when the target is a ClassicButtonItem, then
      /// always runs the base copy. Any other ModelFormItem receives only the base part.
      /// </summary>
      public override void CopyTo( ModelFormItem item )
      {
         if( item is ClassicButtonItem classicButtonItem )
         {
            classicButtonItem.Text = Text;
            classicButtonItem.TextColor = TextColor;
            classicButtonItem.FontFamilyName = FontFamilyName;
            classicButtonItem.FontSize = FontSize;
            classicButtonItem.TextFontWeight = TextFontWeight;
            classicButtonItem.TextFontStyle = TextFontStyle;
            classicButtonItem.ButtonClickMode = ButtonClickMode;
            classicButtonItem.BackgroundColor = BackgroundColor;
         }

         base.CopyTo( item );
      }

      #endregion
   }
}
