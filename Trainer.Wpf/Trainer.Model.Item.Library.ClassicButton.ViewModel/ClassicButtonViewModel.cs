using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Shared.FontOptions;
using Shared.Utils;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ClassicButton.ViewModel
{
   /// <summary>
   /// Has no fields of its own. Every property reads and writes straight through to the
   /// ClassicButtonItem, so edits land in the model. Each setter raises change notification under
   /// its own property name.
   /// </summary>
   public class ClassicButtonViewModel : FormItemViewModel
   {
      private readonly ClassicButtonItem _classicButtonItem;

      public ClickMode ButtonClickMode
      {
         get => _classicButtonItem.ButtonClickMode;
         set { _classicButtonItem.ButtonClickMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// ItemColor is mapped to the item's BackgroundColor, so the base colour property and the
      /// button background are one value.
      /// </summary>
      public override Color ItemColor
      {
         get => _classicButtonItem.BackgroundColor;
         set { _classicButtonItem.BackgroundColor = value; OnPropertyChanged(); }
      }

      public string Text
      {
         get => _classicButtonItem.Text;
         set { _classicButtonItem.Text = value; OnPropertyChanged(); }
      }

      public Color TextColor
      {
         get => _classicButtonItem.TextColor;
         set { _classicButtonItem.TextColor = value; OnPropertyChanged(); }
      }

      public FontFamily FontFamilyName
      {
         // The model keeps the family as a string. Each read builds a new FontFamily from it, and
         // each write stores value.ToString(), so a null value throws before the model changes.
         get => new FontFamily( _classicButtonItem.FontFamilyName );
         set { _classicButtonItem.FontFamilyName = value.ToString(); OnPropertyChanged(); }
      }

      public double FontSize
      {
         get => _classicButtonItem.FontSize;
         set { _classicButtonItem.FontSize = value; OnPropertyChanged(); }
      }

      public FontWeight TextFontWeight
      {
         // Weight and style are kept as strings. They are written with ToString and parsed back by
         // FontHelper, so the two must stay in step.
         get => FontHelper.GetFontWeight( _classicButtonItem.TextFontWeight );
         set { _classicButtonItem.TextFontWeight = value.ToString(); OnPropertyChanged(); }
      }
      public FontStyle TextFontStyle
      {
         get => FontHelper.GetFontStyle( _classicButtonItem.TextFontStyle );
         set { _classicButtonItem.TextFontStyle = value.ToString(); OnPropertyChanged(); }
      }

      #region [ ===== C o n s t r u c t o r ===== ]

      public ClassicButtonViewModel( ClassicButtonItem classicButtonItem ) : base( classicButtonItem )
      {
         // The base constructor has already received the argument by the time this null check
         // runs.
         _classicButtonItem = classicButtonItem ?? throw new ArgumentNullException("ClassicButtonViewModel argument classicButtonItem is null.") ;
      }

      #endregion

      #region [ ===== Overridden members of class BaseFormItemViewModel ===== ]

      public override void InitActions()
      {
         base.InitActions();
      }

      /// <summary>
      /// Clones the model first and then wraps the clone, so the new view model edits the copy and
      /// not this item.
      /// </summary>
      public override BaseFormItemViewModel Copy()
      {
         // создаем объект модели. Копируем.
         var item = _classicButtonItem.Copy() as ClassicButtonItem;
         // для нового созданного объекта модели создаем его ViewModel
         return new ClassicButtonViewModel( item );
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
         // Only the directory of the form file is passed on, so the new item is created next to
         // the form file.
         return ModelFormItem.New<ClassicButtonItem>( System.IO.Path.GetDirectoryName( formFileName ), itemName );
      }

      /// <summary>
      /// Переопределяем для выбора имени, которое будет отображаться для объекта
      /// на CheckBoxTreeView.
      /// </summary>
      /// <returns></returns>
      public override string ToString() => _classicButtonItem.ItemName;

      #endregion
   }
}
