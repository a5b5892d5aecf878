using System;
using System.Collections.Generic;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.BorderState.ViewModel
{
   /// <summary>
   /// Элемент - Border State.
   /// </summary>
   public sealed class BorderStateViewModel : FormDiscreteStateItemViewModel
   {
      private readonly BorderStateItem _borderStateItem;

      public double RadiusX
      {
         // Every property reads and writes the model directly, so the view model holds no state of
         // its own.
         get => _borderStateItem.RadiusX;
         set { _borderStateItem.RadiusX = value; OnPropertyChanged(); }
      }

      public double RadiusY
      {
         get => _borderStateItem.RadiusY;
         set{ _borderStateItem.RadiusY = value; OnPropertyChanged(); }
      }

      public double StrokeLength
      {
         get  => _borderStateItem.StrokeLength;
         // StrokeDashArray is computed from both lengths. Changing either length must also raise
         // StrokeDashArray's change notification, or the bound border keeps the old dashes.
         set{ _borderStateItem.StrokeLength = value; OnPropertyChanged(); OnPropertyChanged( nameof( StrokeDashArray ) ); }
      }

      public double SpaceLength
      {
         get => _borderStateItem.SpaceLength;
         set{ _borderStateItem.SpaceLength = value; OnPropertyChanged(); OnPropertyChanged( nameof( StrokeDashArray ) ); }
      }

      public PenLineCap StrokeDashCap
      {
         get => _borderStateItem.StrokeDashCap;
         set{ _borderStateItem.StrokeDashCap = value; OnPropertyChanged(); }
      }

      public double StrokeThickness
      {
         get => _borderStateItem.StrokeThickness;
         set{ _borderStateItem.StrokeThickness = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// A new collection is built on every read. Bindings re-read it only when a length setter
      /// raises the notification.
      /// </summary>
      public DoubleCollection StrokeDashArray => GetStrokeDashArray();

      #region [ ===== C o n s t r u c t o r ===== ]

      public BorderStateViewModel( BorderStateItem borderStateItem ) : base( borderStateItem )
      {
         // A null model fails here, before any property can read through the field.
         _borderStateItem  = borderStateItem ?? throw new ArgumentNullException( "BorderStateViewModel argument borderStateItem is null." );

         // инициализируем сначала view
         if( BaseViewModel.UsedInViewer ) InitView();     // инициализируем элемент при запуске - для вывода некоторой информации на экран.
         // потом edit, чтобы binding был в обратном порядке
         if( BaseViewModel.UsedInEditor ) InitEdit();
      }

      #endregion
      #region [ ===== Overridden members of class BaseFormItemViewModel ===== ]

      /// <summary>
      /// The copy gets its own model and a new view model bound to it. Nothing is shared with this
      /// instance.
      /// </summary>
      public override BaseFormItemViewModel Copy()
      {
         // создаем объект модели. Копируем.
         var item = _borderStateItem.Copy() as BorderStateItem;
         // для нового созданного объекта модели создаем его ViewModel
         return new BorderStateViewModel( item );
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
         return ModelFormItem.New<BorderStateItem>( System.IO.Path.GetDirectoryName( formFileName ), itemName );
      }

      /// <summary>
      /// Переопределяем для выбора имени, которое будет отображаться для объекта
      /// на CheckBoxTreeView.
      /// </summary>
      /// <returns></returns>
      public override string ToString() => _borderStateItem.ItemName;

      #endregion

      #region [ ===== P r i v a t e   m e m b e r s ===== ]

      /// <summary>
      /// Dash entries are multiples of StrokeThickness. StrokeLength 4 and SpaceLength 2 give {4,
      /// 2}, meaning dashes 4 thicknesses long with gaps 2 thicknesses long.
      /// </summary>
      public DoubleCollection GetStrokeDashArray() => new DoubleCollection( new List<double> { StrokeLength, SpaceLength } );


      #endregion
   }
}
