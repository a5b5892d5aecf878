/*
 * Stores one message's text and its background and foreground colors as strings. The color strings
 * are in the "#AARRGGBB" form produced by Color.ToString. Copy makes a new object with the same
 * three values. The class is marked serializable, and the properties are settable so wrappers can
 * edit them.
 */
using System;
using System.Windows.Media;

namespace Trainer.Faceplates.MessageInfo
{
    [Serializable]
	public sealed class MessageViewInfo
    {
        public string Message { get; set; }

	    public string BackgroundColor { get; set; }

        public string ForegroundColor { get; set; }


        /// <summary>
        /// The parameterless form gives empty text with teal and white colors.
        /// </summary>
        public MessageViewInfo()
        {
            Message         = String.Empty;
            BackgroundColor = Colors.Teal.ToString();
            ForegroundColor = Colors.White.ToString();
        }

        public MessageViewInfo(string message, string backgroundColor, string foregroundColor)
        {
	        // The values are stored as given, so null is accepted for any of them.
	        Message         = message;
	        BackgroundColor = backgroundColor;
	        ForegroundColor = foregroundColor;
        }

        public MessageViewInfo Copy()
        {
	        // Strings are immutable, so the copy cannot be affected by later edits to this object.
	        return new MessageViewInfo(Message, BackgroundColor, ForegroundColor);
        }
    }
}
