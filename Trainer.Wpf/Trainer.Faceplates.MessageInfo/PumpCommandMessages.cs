/*
 * Holds the editable text and colors for pump start, no-command and stop messages. The class is
 * marked serializable, and all three default to teal with white text. Copy returns a duplicate
 * whose MessageViewInfo objects are separate from the original's.
 */
using System;
using System.Windows.Media;

namespace Trainer.Faceplates.MessageInfo
{
    [Serializable]
	public sealed class PumpCommandMessages
    {
        public MessageViewInfo CmdRunMessage { get; init; }

	    public MessageViewInfo NoCmdMessage { get; init; }

	    public MessageViewInfo CmdStopMessage { get; init; }


        public PumpCommandMessages()
        {
            CmdRunMessage = new MessageViewInfo("Пуск", Colors.Teal.ToString(), Colors.White.ToString());
            NoCmdMessage  = new MessageViewInfo("Нет команды", Colors.Teal.ToString(), Colors.White.ToString());
            CmdStopMessage = new MessageViewInfo("Стоп", Colors.Teal.ToString(), Colors.White.ToString());
        }

        public PumpCommandMessages Copy()
        {
	        // The initializer overwrites the constructor defaults; a null property in the source
	        // stays null in the copy.
	        return new PumpCommandMessages()
	               {
		               CmdRunMessage  = CmdRunMessage?.Copy(),
		               NoCmdMessage   = NoCmdMessage?.Copy(),
		               CmdStopMessage = CmdStopMessage?.Copy()
	               };
        }
    }
}
