/*
 * Sets an alarm item's text and colors from a two-state switch. Two MessageViewInfoViewModel
 * wrappers are built from the SwitchMessages model and edit its objects directly. MessageConfigure
 * picks On or Off from the item's SwitchState, and the private overload writes the text and
 * colors. There is no user-action method and no value suffix.
 */
using System;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.Model;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class SwitchMessagesViewModel : ViewModelBase
    {
	    private readonly SwitchMessages _model;

        public MessageViewInfoViewModel OnMessage { get; init; }

        public MessageViewInfoViewModel OffMessage { get; init; }

    public SwitchMessagesViewModel(SwitchMessages model)
    {
	    // A null model throws ArgumentNullException before the wrappers are created.
	    _model = model ?? throw new ArgumentNullException(nameof(SwitchMessagesViewModel) + " argument model is null.");

        OnMessage  = new MessageViewInfoViewModel("ON", _model.OnMessage);
        OffMessage = new MessageViewInfoViewModel("OFF", _model.OffMessage);
    }

    public void MessageConfigure(AlarmItem message, ISwitchStateMessage switchState)
    {
        // Only Off and On are handled; any other SwitchState value leaves the item as it was.
        switch (switchState.ItemSwitchState)
        {
            case SwitchState.Off:
                MessageConfigure(message, switchState, OffMessage);

                break;

            case SwitchState.On:
	            MessageConfigure(message, switchState, OnMessage);

	            break;
        }
    }

    private void MessageConfigure(AlarmItem message, ISwitchStateMessage switchState, MessageViewInfoViewModel messageInfo)
    {
        // Replaces the text with "Name Description. Text" and copies both colors from the chosen
        // message.
        message.Message = $"{switchState.Name} {switchState.Description}. {messageInfo.Message}";

        message.BackgroundColor = messageInfo.BackgroundColor;
        message.ForegroundColor = messageInfo.ForegroundColor;
    }
    }
}
