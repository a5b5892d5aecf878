/*
 * Holds the editable text and colors for the four limit levels. The class is marked serializable.
 * The constructor fills in defaults: red with white for the alarm limits, yellow with black for
 * the warning limits. Copy gives an independent duplicate that LimitsMessagesViewModel edits can
 * no longer reach.
 */
using System;
using System.Windows.Media;

namespace Trainer.Faceplates.MessageInfo
{
    [Serializable]
    public sealed class LimitsMessages
    {
        public MessageViewInfo HiHiMessage { get; init; }

	    public MessageViewInfo HiMessage { get; init; }

	    public MessageViewInfo LoMessage { get; init; }

	    public MessageViewInfo LoLoMessage { get; init; }


        /// <summary>
        /// These defaults exist on every new instance, including the one Copy creates before its
        /// initializer runs.
        /// </summary>
        public LimitsMessages()
        {
		    HiHiMessage = new MessageViewInfo("Верхний аварийный предел", Colors.Red.ToString(), Colors.White.ToString());
		    HiMessage   = new MessageViewInfo("Верхний предупредительный предел", Colors.Yellow.ToString(), Colors.Black.ToString());
		    LoMessage   = new MessageViewInfo("Нижний предупредительный предел", Colors.Yellow.ToString(), Colors.Black.ToString());
		    LoLoMessage = new MessageViewInfo("Нижний аварийный предел", Colors.Red.ToString(), Colors.White.ToString());
        }

	    /// <summary>
	    /// The init setters let the object initializer overwrite the constructor defaults with
	    /// copies. A null property stays null in the copy instead of getting a default back.
	    /// </summary>
	    public LimitsMessages Copy()
	    {
		    return new LimitsMessages()
		           {
			           HiHiMessage = HiHiMessage?.Copy(),
			           HiMessage   = HiMessage?.Copy(),
			           LoMessage   = LoMessage?.Copy(),
			           LoLoMessage = LoLoMessage?.Copy()
		           };
	    }
    }
}
