/*
 * Supplies fixed sample data for the three pump command messages. Property names match
 * PumpCommandMessagesViewModel, and the texts and teal-on-white colors match the
 * PumpCommandMessages defaults.
 */
using System.Windows.Media;
using Trainer.Faceplates.MessageInfo.ViewModel.Design;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class PumpCommandMessagesViewModelDesign
    {
        public MessageViewInfoViewModelDesign CmdRunMessage { get; init; }

        public MessageViewInfoViewModelDesign NoCmdMessage { get; init; }

	    public MessageViewInfoViewModelDesign CmdStopMessage { get; init; }


        public PumpCommandMessagesViewModelDesign()
        {
            CmdRunMessage = new MessageViewInfoViewModelDesign("Пуск", Colors.Teal.ToString(), Colors.White.ToString());
            NoCmdMessage  = new MessageViewInfoViewModelDesign("Нет команды", Colors.Teal.ToString(), Colors.White.ToString());
            CmdStopMessage = new MessageViewInfoViewModelDesign("Стоп", Colors.Teal.ToString(), Colors.White.ToString());
        }
    }
}
