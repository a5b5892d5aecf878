/*
 * Models a choice between an inner and an outer setpoint source, with apply and cancel commands.
 * Apply is available only while at least one source flag is set, and cancel always is.
 */
using System;
using System.Windows.Input;
using Shared.MvvmHelpers;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public sealed class ChangeSetpointViewModelDesign
   {
      #region Свойства

      public Boolean IsInnerSetpointChecked { get; set; }
      /// <summary>
      /// Both flags may be true at once, since nothing here keeps them exclusive.
      /// </summary>
      public Boolean IsOuterSetpointChecked { get; set; }

      public ICommand ApplySetpointCommand { get; private set; }
      public ICommand CancelChangeSetpointCommand { get; private set; }

      #endregion

      #region Конструктор

      public ChangeSetpointViewModelDesign()
      {
         ApplySetpointCommand = new ViewCommand(ApplySetpoint, CanApplySetpoint);
         CancelChangeSetpointCommand = new ViewCommand(CancelChangeSetpoint, CanCancelChangeSetpoint);
         // Inner is preselected, so apply is available as soon as the model is created; clearing
         // both flags disables it.
         IsInnerSetpointChecked = true;
      }

      #endregion

      #region Методы для запуска команд

      private void ApplySetpoint(Object parameter)
      {
      }

      private void CancelChangeSetpoint(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      private Boolean CanApplySetpoint(Object parameter)
      {
         return IsInnerSetpointChecked || IsOuterSetpointChecked;
      }

      private Boolean CanCancelChangeSetpoint(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
