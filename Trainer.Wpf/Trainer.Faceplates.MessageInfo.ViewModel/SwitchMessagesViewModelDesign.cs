/*
 * Supplies fixed sample data for the two switch messages. Property names match
 * SwitchMessagesViewModel, and the content matches the SwitchMessages defaults: red on white for
 * On, teal on white for Off.
 */
using System.Windows.Media;
using Trainer.Faceplates.MessageInfo.ViewModel.Design;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class SwitchMessagesViewModelDesign
    {
        public MessageViewInfoViewModelDesign OnMessage { get; init; }

	    public MessageViewInfoViewModelDesign OffMessage { get; init; }


        public SwitchMessagesViewModelDesign()
        {
            OnMessage  = new MessageViewInfoViewModelDesign("Срабатывание", Colors.Red.ToString(),  Colors.White.ToString());
            OffMessage = new MessageViewInfoViewModelDesign("В норме",       Colors.Teal.ToString(), Colors.White.ToString());
        }
    }
}
