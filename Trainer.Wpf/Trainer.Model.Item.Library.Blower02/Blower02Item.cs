/*
 * Defines the saved discrete-state blower element. It sets defaults for five state colors, a 54 by
 * 46 size and the display name, keeps a Blower02ViewModel that is built on first read and left out
 * of XML, and supports saving to a file and copying.
 */
using System.Windows;
using System.Windows.Media;
using Shared.Other;
using System;
using System.Xml.Serialization;
using Trainer.Model.Item.Library.Blower02.ViewModel;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.Library.Blower02
{
   [Serializable]
   public sealed class Blower02Item : ModelFormDiscreteStateItem
   {
      [XmlIgnore]
      private IFormItemViewModel _viewModel;

      [XmlIgnore]
      public override IFormItemViewModel ViewModel
      {
         // The view model is created on first read and then cached; assigning null makes the next
         // read build a new one.
         get => _viewModel ?? ( _viewModel = new Blower02ViewModel( this ) );
         set => _viewModel = value;
      }

      [XmlIgnore]
      public override string ItemName { get; } = "Blower 02";

      public Blower02Item()
      {
         // заполнение всех полей элемента значения по умолчанию.
         ItemSize = new Size( 54, 46 );          // ширина и высота элемента.

         Color1 = Colors.Green;
         Color2 = Colors.White;
         Color3 = Colors.BlueViolet;
         Color4 = Colors.Transparent;
         Color5 = Colors.Transparent;
         Name = ItemName;
      }

      #region [ ===== Interface IEquipment implementation ===== ]

      public override void Save() { if( !string.IsNullOrEmpty( FileName ) ) SerializeHelperXML.Serialize( this, typeof( ModelFormItem ), FileName ); }

      public override ModelFormItem Copy()
      {
         // This class declares no copied properties of its own, so everything carried into the new
         // item comes through CopyTo.
         var item = new Blower02Item();
         CopyTo( item );

         return item;
      }

      #endregion

   }
}
