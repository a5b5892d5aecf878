/*
 * Supplies fixed sample data for three valve command messages (open, close and stop). Property
 * names and texts match ValveCommandMessages, and all three use teal with white text. The
 * properties are get-only, so only this constructor sets them.
 */
using System.Windows.Media;
using Trainer.Faceplates.MessageInfo.ViewModel.Design;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class ValveCommandMessagesViewModelDesign
    {
        public MessageViewInfoViewModelDesign CmdOpenMessage { get; }

        public MessageViewInfoViewModelDesign CmdCloseMessage { get; }

        public MessageViewInfoViewModelDesign CmdStopMessage { get; }


        public ValveCommandMessagesViewModelDesign()
        {
            CmdOpenMessage  = new MessageViewInfoViewModelDesign("Открыть", Colors.Teal.ToString(), Colors.White.ToString());
            CmdCloseMessage = new MessageViewInfoViewModelDesign("Закрыть", Colors.Teal.ToString(), Colors.White.ToString());
            CmdStopMessage  = new MessageViewInfoViewModelDesign("Стоп", Colors.Teal.ToString(), Colors.White.ToString());
        }
    }
}
