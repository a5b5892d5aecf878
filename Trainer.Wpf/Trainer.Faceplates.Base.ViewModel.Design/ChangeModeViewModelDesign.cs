/*
 * Models a mode choice with Man, Auto, Local and Detach flags, plus apply and cancel commands.
 * Apply checks only Man and Auto here. Local and Detach are virtual, so a subclass can give them
 * its own storage and widen the check.
 */
using System;
using Shared.MvvmHelpers;
using System.Windows.Input;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public class ChangeModeViewModelDesign
   {
      #region Свойства

      public Boolean IsManModeChecked { get; set; }
      public Boolean IsAutoModeChecked { get; set; }
      public virtual Boolean IsLocalModeChecked { get; set; }
      public virtual Boolean IsDetachModeChecked { get; set; }

      public ICommand ApplyModeCommand { get; private set; }
      public ICommand CancelChangeModeCommand { get; private set; }

      #endregion

      #region Конструктор

      public ChangeModeViewModelDesign()
      {
         // The predicate is a virtual method, so the delegate dispatches to a subclass override
         // even though it is created in this base constructor.
         ApplyModeCommand = new ViewCommand(ApplyMode, CanApplyMode);
         CancelChangeModeCommand = new ViewCommand(CancelChangeMode, CanCancelChangeMode);
         IsAutoModeChecked = true;
      }

      #endregion

      #region Методы для запуска команд

      private void ApplyMode(Object parameter)
      {
      }

      private void CancelChangeMode(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      protected virtual Boolean CanApplyMode(Object parameter)
      {
         return IsManModeChecked || IsAutoModeChecked;
      }

      private Boolean CanCancelChangeMode(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
