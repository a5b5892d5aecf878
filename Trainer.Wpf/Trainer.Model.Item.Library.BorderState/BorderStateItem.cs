/*
 * Stores the saved settings of a border-state element: corner radii, stroke dash and gap lengths,
 * cap and thickness, on top of the five state colors of its base. BorderStateViewModel wraps each
 * property, raises change notices, and builds StrokeDashArray from StrokeLength and SpaceLength,
 * so editing either one refreshes the dash. The defaults give a 42 by 53 element with a red Color1
 * and a 3-thick solid stroke.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.BorderState.ViewModel;

namespace Trainer.Model.Item.Library.BorderState
{
   [Serializable]
   public sealed class BorderStateItem : ModelFormDiscreteStateItem
   {
      [XmlIgnore]
      private IFormItemViewModel _viewModel;

      public double RadiusX { get; set; }
      public double RadiusY { get; set; }
      /// <summary>
      /// StrokeLength and SpaceLength become the two entries of the dash array, measured in
      /// multiples of StrokeThickness. With the defaults of 1 and 0 the line has no gaps.
      /// </summary>
      public double StrokeLength { get; set; }
      public double SpaceLength { get; set; }
      public PenLineCap StrokeDashCap { get; set; }
      public double StrokeThickness { get; set; }

      [XmlIgnore]
      public override IFormItemViewModel ViewModel
      {
         get => _viewModel ?? ( _viewModel = new BorderStateViewModel( this ) );
         set => _viewModel = value;
      }

      [XmlIgnore]
      public override string ItemName { get; } = "Border State";

      public BorderStateItem()
      {
         // заполнение всех полей элемента значения по умолчанию.
         ItemSize         = new Size( 42, 53 );          // ширина и высота элемента.
         Name = ItemName;

         StrokeLength     = 1;
         SpaceLength      = 0;
         StrokeThickness  = 3;

         Color1           = Colors.Red;
         Color2           = Colors.Transparent;
         Color3           = Colors.Transparent;
         Color4           = Colors.Transparent;
         Color5           = Colors.Transparent;
      }

      #region [ ===== Interface IEquipment implementation ===== ]

      public override void Save() { if( !string.IsNullOrEmpty( FileName ) ) SerializeHelperXML.Serialize( this, typeof( ModelFormItem ), FileName ); }
      /// <summary>
      /// The initializer copies the six radius and stroke properties declared here; CopyTo is then
      /// called for the remaining state.
      /// </summary>
      public override ModelFormItem Copy()
      {
         // создаем базовый объект
         var item = new BorderStateItem
         {
            RadiusX = RadiusX,
            RadiusY = RadiusY,
            StrokeLength = StrokeLength,
            SpaceLength = SpaceLength,
            StrokeDashCap = StrokeDashCap,
            StrokeThickness = StrokeThickness,
         };

         CopyTo( item );

         return item;
      }

      #endregion
   }
}
