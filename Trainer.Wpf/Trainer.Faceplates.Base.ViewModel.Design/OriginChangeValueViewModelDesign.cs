/*
 * Extends the value editor with a header, a current percentage, a flag that disables the step
 * buttons, four signed step sizes, a command per step and a slider command. Each step command's
 * availability depends on the disable flag and on where CurrentPercent sits in the 0 to 100 range:
 * the decreasing steps need it above 0, and the increasing steps need it below 100.
 */
using System;
using System.Windows.Input;
using Trainer.Model;
using Shared.MvvmHelpers;

namespace Trainer.Faceplates.Base.ViewModel.Design;

public sealed class OriginChangeValueViewModelDesign : ChangeValueViewModelDesign
{
   public String Header { get; }
   public Double CurrentPercent { get; set; }
   public Boolean IsDisabledButtons { get; set; }
   public Double LowLowPercentageStep { get; private set; }
   public Double LowPercentageStep { get; private set; }
   public Double HighPercentageStep { get; private set; }
   public Double HighHighPercentageStep { get; private set; }

   public ICommand SetDirectLowLowCommand { get; private set; }
   public ICommand SetDirectLowCommand { get; private set; }
   public ICommand SetDirectHighCommand { get; private set; }
   public ICommand SetDirectHighHighCommand { get; private set; }
   public ICommand SetValueSliderCommand { get; private set; }

   #region Конструктор

   public OriginChangeValueViewModelDesign()
   {
      Header = "(CV) Команда";
      CurrentPercent = RandomValue.GetValue();
      SetDirectLowLowCommand = new ViewCommand(SetDirectLowLow, CanSetDirectLowLow);
      SetDirectLowCommand = new ViewCommand(SetDirectLow, CanSetDirectLow);
      SetDirectHighCommand = new ViewCommand(SetDirectHigh, CanSetDirectHigh);
      SetDirectHighHighCommand = new ViewCommand(SetDirectHighHigh, CanSetDirectHighHigh);
      SetValueSliderCommand = new ViewCommand(SetValueSlider, CanSetValueSlider);
      // Steps are signed percentages, two decreasing (2.5 and 0.5) and two increasing (0.5 and
      // 2.5). The larger magnitude equals the base model's default
      // MaxPercentageStepInChangeValuePanel.
      LowLowPercentageStep = -2.5;
      LowPercentageStep = -0.5;
      HighPercentageStep = 0.5;
      HighHighPercentageStep = 2.5;
   }

   #endregion

   #region Методы для запуска команд

   private void SetDirectLowLow(Object obj)
   {
   }

   private Boolean CanSetDirectLowLow(Object obj)
   {
      // At CurrentPercent 0 both decreasing steps are unavailable while both increasing ones stay
      // available; at 100 the reverse holds.
      return !IsDisabledButtons && (CurrentPercent > 0);
   }

   private void SetDirectLow(Object obj)
   {
   }

   private Boolean CanSetDirectLow(Object obj)
   {
      return !IsDisabledButtons && (CurrentPercent > 0);
   }

   private void SetDirectHigh(Object obj)
   {
   }

   private Boolean CanSetDirectHigh(Object obj)
   {
      return !IsDisabledButtons && (CurrentPercent < 100);
   }

   private void SetDirectHighHigh(Object obj)
   {
   }

   private Boolean CanSetDirectHighHigh(Object obj)
   {
      return !IsDisabledButtons && (CurrentPercent < 100);
   }

   private void SetValueSlider(Object obj)
   {
   }

   private Boolean CanSetValueSlider(Object obj)
   {
      return true;
   }

   #endregion
}
