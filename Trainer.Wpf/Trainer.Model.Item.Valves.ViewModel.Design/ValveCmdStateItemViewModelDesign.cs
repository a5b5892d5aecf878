/*
 * Property bag with fixed sample values for the view designer. It mirrors the bindable properties
 * of ValveCmdStateItemViewModel, so valve views can be laid out without a model, a binding or a
 * data provider. All members are plain auto-properties, and nothing recomputes colours or states
 * when another property changes.
 */
using System.Windows.Media;

using DataAccess.CommonBinding.ViewModel.Design;

using Trainer.Model.Item.ViewModel;
using Trainer.Model.Valves;

namespace Trainer.Model.Item.Valves.ViewModel.Design
{
    /// <summary>
    /// Модель представления задвижки для дизайнера представлений.
    /// </summary>
    public class ValveCmdStateItemViewModelDesign : BaseFormItemViewModel
    {
        public Color ClosedColor { get; set; }
        public Color IntermediateColor { get; set; }
        public Color OpenedColor { get; set; }
        public Color OpenCommandColor { get; set; }
        public Color CloseCommandColor { get; set; }
        public Color StopCommandColor { get; set; }
        public Color DetachCommandColor { get; set; }
        public double CloseLimit { get; set; }
        public double OpenLimit { get; set; }
        public bool IsEnabledCloseLimit { get; set; }
        public bool IsEnabledOpenLimit { get; set; }
        public TagBindingViewModelDesign MVBinding { get; set; }
        public TagBindingViewModelDesign RModeBinding { get; set; }
        public bool IsRemoteModeSelected { get; set; }
        public bool IsLocalModeSelected { get; set; }
        public bool IsDetachModeSelected { get; set; }
        public ValveStates CurrentState { get; set; }
        public Color CurrentStateColor { get; set; }
        public Color CurrentCommandColor { get; set; }

        public ValveCmdStateItemViewModelDesign()
        {
            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;
            OpenCommandColor = Colors.Green;
            CloseCommandColor = Colors.Black;
            StopCommandColor = Colors.Gray;
            DetachCommandColor = Colors.LightGray;
            // These limits give a middle of (98 - 2) / 2 + 2 = 50 in the real view model's state
            // calculation.
            CloseLimit = 2;
            OpenLimit = 98;
            MVBinding = TagBindingViewModelDesign.Empty;
            RModeBinding = TagBindingViewModelDesign.Empty;
            // Only remote mode is marked selected. Local and detach mode stay false.
            IsRemoteModeSelected = true;
            CurrentState = ValveStates.Closed;
            // The colour value is copied once here. Changing ClosedColor later does not update
            // CurrentStateColor.
            CurrentStateColor = ClosedColor;
            CurrentCommandColor = StopCommandColor;
        }
    }
}
