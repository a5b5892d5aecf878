using System;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.Blower.ViewModel
{
   /// <summary>
   /// Элемент - Blower.
   /// </summary>
   public sealed class BlowerViewModel : FormSwitchItemViewModel
   {
      private readonly BlowerItem _blower;
      /// <summary>
      /// Holds the border color chosen by ItemSwitchState, not the model.
      /// </summary>
      private Color _itemColor1 = DefaultColors.DefaultColor;
      public override Color ItemColor1
      {
         get => _itemColor1;
         set => SetValue( ref _itemColor1, value );
      }

      public Color OnBorderColor
      {
         get => _blower.OnBorderColor;
         // Changing a border color does not recolor the item until ItemSwitchState is set again.
         set { _blower.OnBorderColor = value; OnPropertyChanged(); }
      }

      public Color OffBorderColor
      {
         get => _blower.OffBorderColor;
         set { _blower.OffBorderColor = value; OnPropertyChanged(); }
      }

      public override SwitchState ItemSwitchState
      {
         get => _itemSwitchState;
         set
         {
            // SetValue runs first so the switch sees the new state. Off and On use the configured
            // fill and border colors. Any other state falls back to white fill with a gray border.
            SetValue( ref _itemSwitchState, value );
            switch( _itemSwitchState )
            {
               case SwitchState.Off:
                  {
                     ItemColor = OffColor;
                     ItemColor1 = OffBorderColor;
                     break;
                  }
               case SwitchState.On:
                  {
                     ItemColor = OnColor;
                     ItemColor1 = OnBorderColor;
                     break;
                  }
               default:
                  {
                     ItemColor = Colors.White;
                     ItemColor1 = Colors.Gray;
                     break;
                  }
            }
         }
      }

      public override CustomCommand CustomCommandType
      {
         get
         {
            // The getter always coerces the model back to ShowControlWindow, so any other value
            // stored through the setter is replaced on the next read.
            if( _modelItem.CustomCommandType != CustomCommand.ShowControlWindow ) _modelItem.CustomCommandType = CustomCommand.ShowControlWindow;
            return _modelItem.CustomCommandType;
         }
         // IsShowControlWindowCommand depends on the command type, so it is notified too.
         set {_modelItem.CustomCommandType = value; OnPropertyChanged(); OnPropertyChanged( nameof( IsShowControlWindowCommand ) ); }
      }

      public override bool CommandSettingsAvailable         => false;
      public override bool BorderAttentionPropertyAvailable => true;

      #region [ ===== C o n s t r u c t o r ===== ]

      public BlowerViewModel( BlowerItem blower ) : base( blower )
      {
         // A null blower is rejected because the border color properties dereference it.
         _blower = blower ?? throw new ArgumentNullException( "BlowerViewModel argument blower is null." );

         if( BaseViewModel.UsedInViewer ) Init();     // инициализируем элемент при запуске - для вывода некоторой информации на экран.
      }

      #endregion

      #region [ ===== Overridden members of class BaseFormItemViewModel ===== ]

      public override BaseFormItemViewModel Copy()
      {
         // создаем объект модели. Копируем.
         var item = _blower.Copy() as BlowerItem;
         // для нового созданного объекта модели создаем его ViewModel
         return new BlowerViewModel( item );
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
         // The new item goes into the form file's directory.
         return ModelFormItem.New<BlowerItem>( System.IO.Path.GetDirectoryName( formFileName ), itemName );
      }

      /// <summary>
      /// Переопределяем для выбора имени, которое будет отображаться для объекта
      /// на CheckBoxTreeView.
      /// </summary>
      /// <returns></returns>
      public override string ToString() => _blower.ItemName;
      #endregion
   }
}
