/*
 * Abstract base for value editors that holds an edited number, a display format and the binding
 * the number comes from, and exposes apply and cancel commands. Construction copies the binding's
 * current value into Value, so the two start equal. Apply is then offered only while the binding
 * is set and the two values remain close.
 */
using System;
using System.Windows.Input;
using DataAccess.CommonBinding.ViewModel.Design;
using Shared.MvvmHelpers;
using Shared.Utils;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public abstract class ChangeValueViewModelDesign
   {
      #region Свойства

      public Double Value { get; set; }
      public String Format { get; set; }
      public TagBindingViewModelDesign ValueChangedBinding { get; set; }

      public ICommand ApplyValueCommand { get; private set; }
      public ICommand CancelChangeValueCommand { get; private set; }

      #endregion

      #region Конструкторы

      /// <summary>
      /// Without an argument, a fresh binding with a random value on a 0 to 100 scale is used. It
      /// is a new object, distinct from any binding the owning model holds.
      /// </summary>
      public ChangeValueViewModelDesign()
         : this(CreateValueChangedBinding())
      {
      }

      public ChangeValueViewModelDesign(TagBindingViewModelDesign valueChangedBinding)
      {
         ValueChangedBinding = valueChangedBinding;
         Value = (Double)ValueChangedBinding.Value;
         // The editor format starts as F2, independent of the F1 format on the default binding's
         // scale.
         Format = "F2";
         ApplyValueCommand = new ViewCommand(ApplyValue, CanApplyValue);
         CancelChangeValueCommand = new ViewCommand(CancelChangeValue, CanCancelChangeValue);
      }

      private static TagBindingViewModelDesign CreateValueChangedBinding()
      {
         return new TagBindingViewModelDesign(String.Empty)
         {
            Value = RandomValue.GetValue(),
            Scale = new ValueScaleViewModel(new DataAccess.CommonBinding.ValueScale()
            {
               Format = "F1",
               MeasureUnit = String.Empty,
               Maximum = 100,
               Minimum = 0
            })
         };
      }

      #endregion

      #region Методы для запуска команд

      private void ApplyValue(Object parameter)
      {
      }

      private void CancelChangeValue(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      private Boolean CanApplyValue(Object parameter)
      {
         return ValueChangedBinding.IsSet && CommonUtil.AreClose(ValueChangedBinding.Value, Value);
      }

      private Boolean CanCancelChangeValue(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
