/*
 * Valve mode editor that adds Local and Detach to the choices counted when deciding whether a mode
 * can be applied.
 */
using System;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   public sealed class ValveChangeModeViewModelDesign : ChangeModeViewModelDesign
   {
      #region Свойства

      public override Boolean IsLocalModeChecked { get; set; }
      public override Boolean IsDetachModeChecked { get; set; }

      #endregion

      #region Конструктор

      public ValveChangeModeViewModelDesign()
      {
         IsAutoModeChecked = true;
      }

      #endregion

      #region Методы для проверки возможности вызова команд

      protected override Boolean CanApplyMode(Object parameter)
      {
         // Any one of the four flags is enough, and with Auto preselected, apply starts available.
         return IsManModeChecked || IsAutoModeChecked || IsLocalModeChecked || IsDetachModeChecked;
      }

      #endregion
   }
}
