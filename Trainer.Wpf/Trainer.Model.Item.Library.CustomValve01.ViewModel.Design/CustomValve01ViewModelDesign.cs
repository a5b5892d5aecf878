/*
 * Design-time view model for CustomValve01 that fills sample values so the view can render without
 * a model. It uses a 75 by 85 size, the same three state colors as CustomValve01Item, an STT tag
 * binding with an empty source, and the Intermediate state.
 */
using System.Windows.Media;
using Trainer.Model.Item.Valves.ViewModel.Design;
using Trainer.Model.Valves;

namespace Trainer.Model.Item.Library.CustomValve01.ViewModel.Design
{
    public sealed class CustomValve01ViewModelDesign : ValveCmdStateItemViewModelDesign
    {
        public DataAccess.CommonBinding.ViewModel.Design.TagBindingViewModelDesign STTBinding { get; set; }

        public CustomValve01ViewModelDesign()
        {
            ItemWidth = 75;
            ItemHeight = 85;

            STTBinding = new DataAccess.CommonBinding.ViewModel.Design.TagBindingViewModelDesign(string.Empty);

            ClosedColor = (Color)ColorConverter.ConvertFromString("#b5b5b5");
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;

            CurrentState = ValveStates.Intermediate;
        }

        public override string ToString()
        {
            return CustomValve01Item.DESCRIPTION;
        }

    }
}
