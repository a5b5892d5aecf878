/*
 * Holds the editable text and colors for a switch's On and Off states. The class is marked
 * serializable. By default On is red with white text and Off is teal with white. Copy duplicates
 * both messages.
 */
using System;
using System.Windows.Media;

namespace Trainer.Faceplates.MessageInfo
{
    [Serializable]
	public sealed class SwitchMessages
    {
        public MessageViewInfo OnMessage { get; init; }

	    public MessageViewInfo OffMessage { get; init; }


        public SwitchMessages()
        {
            OnMessage  = new MessageViewInfo("Срабатывание", Colors.Red.ToString(),  Colors.White.ToString());
            OffMessage = new MessageViewInfo("В норме",       Colors.Teal.ToString(), Colors.White.ToString());
        }

	    public SwitchMessages Copy()
	    {
		    // A null message stays null in the copy because the init setters overwrite the
		    // defaults.
		    return new SwitchMessages()
		           {
			           OnMessage  = OnMessage?.Copy(),
			           OffMessage = OffMessage?.Copy()
		           };
	    }
    }
}
