/*
 * Models a choice among Open, Close and Stop flags, with apply and cancel commands whose
 * availability is read from those flags. Apply is offered only while at least one flag is set, and
 * cancel is always offered.
 */
using System;
using Shared.MvvmHelpers;
using System.Windows.Input;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public sealed class ChangeCommandViewModelDesign
   {
      #region Свойства

      public Boolean IsOpenChecked { get; set; }
      public Boolean IsCloseChecked { get; set; }
      public Boolean IsStopChecked { get; set; }

      public ICommand ApplyCommandCommand { get; private set; }
      public ICommand CancelChangeCommandCommand { get; private set; }

      #endregion

      #region Конструктор

      public ChangeCommandViewModelDesign()
      {
         // Each command is built from a handler and the predicate that decides whether it can run,
         // so availability follows the flags as they change.
         ApplyCommandCommand = new ViewCommand(ApplyCommand, CanApplyCommand);
         CancelChangeCommandCommand = new ViewCommand(CancelChangeCommand, CanCancelChangeCommand);
         // Starting with Close checked keeps apply available at once and matches the Close command
         // the base model starts with.
         IsCloseChecked = true;
      }

      #endregion

      #region Методы для запуска команд

      private void ApplyCommand(Object parameter)
      {
      }

      private void CancelChangeCommand(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      private Boolean CanApplyCommand(Object parameter)
      {
         return IsOpenChecked || IsCloseChecked || IsStopChecked;
      }

      private Boolean CanCancelChangeCommand(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
