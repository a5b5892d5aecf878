/*
 * Models an imitation on/off toggle with two checked flags for the pending choice, two fixed
 * selected flags for the displayed current state, and apply and cancel commands. Apply requires at
 * least one checked flag.
 */
using System;
using System.Windows.Input;
using Shared.MvvmHelpers;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public sealed class SwitchViewModelDesign
   {
      #region Свойства

      public String Header { get; }

      public Boolean IsEnabledChecked { get; set; }

      public Boolean IsDisabledChecked { get; set; }

      /// <summary>
      /// The current state is fixed: never enabled and always disabled, whichever flag is checked.
      /// </summary>
      public Boolean IsEnabledSelected { get { return false; } }

      public Boolean IsDisabledSelected { get { return true; } }

      public ICommand ApplySwitchCommand { get; private set; }
      public ICommand CancelSwitchCommand { get; private set; }

      #endregion


      #region Конструктор

      public SwitchViewModelDesign()
      {
         Header = "Имитация";
         ApplySwitchCommand = new ViewCommand(ApplySwitch, CanApplySwitch);
         CancelSwitchCommand = new ViewCommand(CancelSwitch, CanCancelSwitch);
         // Enabled is checked while the fixed current state is disabled, so the pending choice
         // starts different from the shown state.
         IsEnabledChecked = true;
      }

      #endregion

      #region Методы для запуска команд

      private void ApplySwitch(Object parameter)
      {
      }

      private void CancelSwitch(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      private Boolean CanApplySwitch(Object parameter)
      {
         return IsEnabledChecked || IsDisabledChecked;
      }

      private Boolean CanCancelSwitch(Object parameter)
      {
         return true;
      }

      #endregion
   }
}
