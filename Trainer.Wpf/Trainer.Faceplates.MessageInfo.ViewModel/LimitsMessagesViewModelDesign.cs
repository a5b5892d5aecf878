/*
 * Supplies fixed sample data with the same four property names as LimitsMessagesViewModel. The
 * data are MessageViewInfoViewModelDesign objects built directly, not wrappers over a
 * LimitsMessages model.
 */
using System.Windows.Media;
using Trainer.Faceplates.MessageInfo.ViewModel.Design;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class LimitsMessagesViewModelDesign
    {
        public MessageViewInfoViewModelDesign HiHiMessage { get; init; }

	    public MessageViewInfoViewModelDesign HiMessage { get; init; }

	    public MessageViewInfoViewModelDesign LoMessage { get; init; }

	    public MessageViewInfoViewModelDesign LoLoMessage { get; init; }


        public LimitsMessagesViewModelDesign()
        {
            // Texts and colors match the LimitsMessages defaults. Alarm limits get a red
            // background with white text, warning limits yellow with black. Color.ToString yields
            // a "#AARRGGBB" hex string, the same form the model stores.
            HiHiMessage = new MessageViewInfoViewModelDesign("Верхний аварийный предел", Colors.Red.ToString(), Colors.White.ToString());
            HiMessage   = new MessageViewInfoViewModelDesign("Верхний предупредительный предел", Colors.Yellow.ToString(), Colors.Black.ToString());
            LoMessage   = new MessageViewInfoViewModelDesign("Нижний предупредительный предел", Colors.Yellow.ToString(), Colors.Black.ToString());
            LoLoMessage = new MessageViewInfoViewModelDesign("Нижний аварийный предел", Colors.Red.ToString(), Colors.White.ToString());
        }
    }
}
