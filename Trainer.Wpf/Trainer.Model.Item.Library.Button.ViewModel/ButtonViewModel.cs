using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Shared.FontOptions;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Button.ViewModel
{
   public sealed class ButtonViewModel : FormItemViewModel
   {
      private readonly ButtonItem _buttonItem;

      public ClickMode ButtonClickMode
      {
         get => _buttonItem.ButtonClickMode;
         set { _buttonItem.ButtonClickMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// ItemColor is redirected to BackgroundColor, so editing the base-class colour changes the
      /// button background.
      /// </summary>
      public override Color ItemColor
      {
         get => _buttonItem.BackgroundColor;
         set { _buttonItem.BackgroundColor = value; OnPropertyChanged(); }
      }

      public Color BorderColor
      {
         get => _buttonItem.BorderColor;
         set { _buttonItem.BorderColor = value; OnPropertyChanged(); }
      }

      public double BorderThickness
      {
         get => _buttonItem.BorderThickness;
         set { _buttonItem.BorderThickness = value; OnPropertyChanged(); }
      }

      public string Text
      {
         get => _buttonItem.Text;
         set { _buttonItem.Text = value; OnPropertyChanged(); }
      }

      public Color TextColor
      {
         get => _buttonItem.TextColor;
         set { _buttonItem.TextColor = value; OnPropertyChanged(); }
      }

      public FontFamily FontFamilyName
      {
         // The model stores the family as a string, and a new FontFamily is built on each read.
         // The setter stores the FontFamily's ToString text, and a null value throws here.
         get => new FontFamily( _buttonItem.FontFamilyName );
         set{ _buttonItem.FontFamilyName = value.ToString(); OnPropertyChanged(); }
      }

      public double FontSize
      {
         get => _buttonItem.FontSize;
         set{ _buttonItem.FontSize = value; OnPropertyChanged(); }
      }

      public FontWeight TextFontWeight
      {
         // Weight and style are stored as their ToString text and parsed back through FontHelper.
         // That text must round-trip for the value to survive a save.
         get => FontHelper.GetFontWeight( _buttonItem.TextFontWeight );
         set{ _buttonItem.TextFontWeight = value.ToString(); OnPropertyChanged(); }
      }

      public FontStyle TextFontStyle
      {
         get => FontHelper.GetFontStyle( _buttonItem.TextFontStyle );
         set{ _buttonItem.TextFontStyle = value.ToString(); OnPropertyChanged(); }
      }

      #region [ ===== C o n s t r u c t o r ===== ]

      public ButtonViewModel( ButtonItem buttonItem ) : base( buttonItem )
      {
         // A null model fails here, before any property can read through the field.
         _buttonItem = buttonItem ?? throw new ArgumentNullException( "ButtonViewModel argument buttonItem is null." );
      }

      #endregion

      #region [ ===== Overridden members of class BaseFormItemViewModel ===== ]

      /// <summary>
      /// The copy gets its own model and a new view model bound to it.
      /// </summary>
      public override BaseFormItemViewModel Copy()
      {
         // создаем объект модели. Копируем.
         var item = _buttonItem.Copy() as ButtonItem;
         // для нового созданного объекта модели создаем его ViewModel
         return new ButtonViewModel( item );
      }

      /// <summary>
      /// создать нового клона в новом месте.
      /// Вновь созданный элемент использует в своей работе тот же DataContext, который был и прежде.
      /// </summary>
      /// <param name="formFileName">путь к файлу, где должен быть создан новый объект. Указываем путь до файла формы.</param>
      /// <param name="itemName">Имя нового элемента.</param>
      /// <returns></returns>
      public override ModelFormItem NewItem( string formFileName, string itemName )
      {
         // Only the directory of the form file is used. The new item is created there under
         // itemName.
         return ModelFormItem.New<ButtonItem>( System.IO.Path.GetDirectoryName( formFileName ), itemName );
      }

      /// <summary>
      /// Переопределяем для выбора имени, которое будет отображаться для объекта
      /// на CheckBoxTreeView.
      /// </summary>
      /// <returns></returns>
      public override string ToString() => _buttonItem.ItemName;

      #endregion
   }
}
