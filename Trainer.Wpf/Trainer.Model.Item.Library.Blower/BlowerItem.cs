/*
 * Holds the saved settings of a two-state blower element: the on and off border colors, added to
 * the state of the switch item it derives from, plus defaults and copying. When ItemSwitchState
 * becomes On or Off, BlowerViewModel copies OnBorderColor or OffBorderColor into ItemColor1. A new
 * item starts at 134 by 32, with a White or Fuchsia fill and a Gray or AliceBlue border. The view
 * model is built from this item on first use and is not written to XML.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Blower.ViewModel;

namespace Trainer.Model.Item.Library.Blower
{
   [Serializable]
   public sealed class BlowerItem : ModelFormSwitchItem
   {
      [XmlIgnore]
      private IFormItemViewModel _viewModel;

      [XLSheetColumn( 16, Header = "Цвет рамки включен" )]
      public Color OnBorderColor { get; set; }

      [XLSheetColumn( 17, Header = "Цвет рамки выключен" )]
      public Color OffBorderColor { get; set; }

      [XmlIgnore]
      public override IFormItemViewModel ViewModel
      {
         get => _viewModel ?? ( _viewModel = new BlowerViewModel( this ) );
         set => _viewModel = value;
      }

      [XmlIgnore]
      public override string ItemName { get; } = "AVO";

      public BlowerItem()
      {
         // заполнение всех полей элемента значения по умолчанию.
         ItemSize = new Size( 134, 32 );               // ширина и высота элемента.
         Name = ItemName;

         OffColor         = Colors.White;
         OnColor          = Colors.Fuchsia;

         OffBorderColor   = Colors.Gray;
         OnBorderColor    = Colors.AliceBlue;
      }

      #region [ ===== Interface IEquipment implementation ===== ]

      /// <summary>
      /// Nothing is written when FileName is null or empty; otherwise the item is serialized to
      /// that file as a ModelFormItem.
      /// </summary>
      public override void Save() { if( !string.IsNullOrEmpty( FileName ) ) SerializeHelperXML.Serialize( this, typeof( ModelFormItem ), FileName ); }

      public override ModelFormItem Copy()
      {
         var item = new BlowerItem
                    {
                       OnBorderColor      = OnBorderColor,
                       OffBorderColor     = OffBorderColor,
                    };

         CopyTo( item );

         return item;
      }

      #endregion
   }
}
