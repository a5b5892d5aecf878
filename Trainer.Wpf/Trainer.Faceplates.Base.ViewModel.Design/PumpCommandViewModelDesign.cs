/*
 * Models a pump command choice among Start, No command and Stop, with apply and cancel commands.
 * Apply is offered while any of the three flags is set, and cancel is always offered.
 */
using System;
using Shared.MvvmHelpers;
using System.Windows.Input;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public sealed class PumpCommandViewModelDesign
   {
      #region Свойства

      public Boolean IsStartChecked { get; set; }
      public Boolean IsNoCommandChecked { get; set; }
      public Boolean IsStopChecked { get; set; }

      public ICommand ApplyPumpCommand { get; private set; }
      public ICommand CancelPumpCommand { get; private set; }

      #endregion

      #region Конструктор

      public PumpCommandViewModelDesign()
      {
         ApplyPumpCommand = new ViewCommand(ApplyCommand, CanApplyCommand);
         CancelPumpCommand = new ViewCommand(CancelCommand, CanCancelCommand);
         // Stop starts checked, so apply is available immediately. The flags are independent, and
         // more than one may be set.
         IsStopChecked = true;
      }

      #endregion

      #region Методы для запуска команд

      private void ApplyCommand(Object parameter)
      {
      }

      private void CancelCommand(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      private Boolean CanApplyCommand(Object parameter)
      {
         return IsStartChecked || IsNoCommandChecked || IsStopChecked;
      }

      private Boolean CanCancelCommand(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
