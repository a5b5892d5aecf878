/*
 * Turns alarm items for limit conditions into display text and colors. Four
 * MessageViewInfoViewModel wrappers, one per limit level, are built once from the LimitsMessages
 * model and edit its objects directly. MessageConfigure picks a wrapper from the item's condition.
 * The private overload then writes the combined text, an optional trip value and both colors onto
 * the AlarmItem. Format renders the trip value with the scale's format string under the invariant
 * culture when it can.
 */
using System;
using System.Globalization;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.Interfaces;
using Trainer.UserTasksEngine;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class LimitsMessagesViewModel : ViewModelBase
    {
	    /// <summary>
	    /// Read only in the constructor to hand each wrapper its MessageViewInfo; later edits go
	    /// through the wrappers to those same objects.
	    /// </summary>
	    private readonly LimitsMessages _model;

        public MessageViewInfoViewModel HiHiMessage { get; init; }

        public MessageViewInfoViewModel HiMessage { get; init; }

        public MessageViewInfoViewModel LoMessage { get; init; }

        public MessageViewInfoViewModel LoLoMessage { get; init; }


    public LimitsMessagesViewModel(LimitsMessages model)
    {
	    // A null model throws ArgumentNullException before any wrapper is built.
	    _model = model ?? throw new ArgumentNullException(nameof(LimitsMessagesViewModel) + " argument model is null.");

        HiHiMessage = new MessageViewInfoViewModel("HiHi", _model.HiHiMessage);
        HiMessage   = new MessageViewInfoViewModel("Hi", _model.HiMessage);
        LoMessage   = new MessageViewInfoViewModel("Lo", _model.LoMessage);
        LoLoMessage = new MessageViewInfoViewModel("LoLo", _model.LoLoMessage);
    }

    public void MessageConfigure(AlarmItem message, ILimitFieldsMessage fields)
    {
	    // Conditions other than HH, HI, LO and LL match no case, so the item's text and colors
	    // stay as they were.
	    switch (message.Condition)
	    {
		    case AlarmCondition.HH:
			    MessageConfigure(message, fields, HiHiMessage);
				break;
		    case AlarmCondition.HI:
			    MessageConfigure(message, fields, HiMessage);
				break;
		    case AlarmCondition.LO:
			    MessageConfigure(message, fields, LoMessage);
				break;
		    case AlarmCondition.LL:
			    MessageConfigure(message, fields, LoLoMessage);
				break;
	    }
    }

    private void MessageConfigure(AlarmItem message, ILimitFieldsMessage fields, MessageViewInfoViewModel messageInfo)
    {
        // The text is replaced, not appended to. For name N, description D and configured text T
        // it starts as "N D. T".
        message.Message = $"{fields.Name} {fields.Description}. {messageInfo.Message}";

        // The part in parentheses is added only when a trip value is set. For example, 12.5 with
        // format "F1" and unit "bar" adds " (12.5 bar)". A null Scale makes both format and unit
        // null, so Format falls back to ToString and the unit prints as empty text.
        if (fields.TripValue is not null)
        {
            message.Message += $" ({Format(fields.TripValue, fields.Binding.Scale?.Format)} {fields.Binding.Scale?.MeasureUnit})";
        }


        message.BackgroundColor = messageInfo.BackgroundColor;
        message.ForegroundColor = messageInfo.ForegroundColor;
    }

    private string Format(object value, string format)
    {
	    // Only double and float use the format. The invariant culture keeps a dot as the decimal
	    // separator whatever the machine's culture, so 3.14159 with "F2" gives "3.14".
	    if (!String.IsNullOrEmpty(format))
	    {
		    if (value is double)
		    {
			    return ((double)value).ToString(format, CultureInfo.InvariantCulture);
            }

            if (value is float)
            {
			    return ((float)value).ToString(format, CultureInfo.InvariantCulture);
            }
	    }


	    // An empty format, or any other type such as int or decimal, uses the value's own
	    // ToString; for numbers that follows the current culture.
	    return value.ToString();
    }
    }
}
