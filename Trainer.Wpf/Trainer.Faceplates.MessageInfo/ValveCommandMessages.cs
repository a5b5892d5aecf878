/*
 * Holds the editable text and colors for valve open, close and stop commands. The class is marked
 * serializable, and all three default to teal with white text. Copy returns a duplicate whose
 * MessageViewInfo objects are independent of the original's.
 */
using System;
using System.Windows.Media;

namespace Trainer.Faceplates.MessageInfo
{
    [Serializable]
	public sealed class ValveCommandMessages
    {
        public MessageViewInfo CmdOpenMessage { get; init; }

        public MessageViewInfo CmdCloseMessage { get; init; }

        public MessageViewInfo CmdStopMessage { get; init; }


        public ValveCommandMessages()
        {
            CmdOpenMessage  = new MessageViewInfo("Открыть", Colors.Teal.ToString(), Colors.White.ToString());
            CmdCloseMessage = new MessageViewInfo("Закрыть", Colors.Teal.ToString(), Colors.White.ToString());
            CmdStopMessage  = new MessageViewInfo("Стоп", Colors.Teal.ToString(), Colors.White.ToString());
        }

        public ValveCommandMessages Copy()
        {
	        // The constructor builds defaults first, and the object initializer then replaces each
	        // one with a copy. A null source property stays null in the result.
	        return new ValveCommandMessages()
	               {
		               CmdOpenMessage  = CmdOpenMessage?.Copy(),
		               CmdCloseMessage = CmdCloseMessage?.Copy(),
		               CmdStopMessage  = CmdStopMessage?.Copy()
	               };
        }
    }
}
