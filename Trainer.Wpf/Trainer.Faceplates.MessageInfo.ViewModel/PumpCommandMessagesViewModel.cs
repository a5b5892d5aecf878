/*
 * Builds alarm text, colors and user-action records for a pump's current command. Three
 * MessageViewInfoViewModel wrappers come from the PumpCommandMessages model and edit its objects
 * directly. Pump commands reuse the ValveCommands enumeration: Open maps to the run message,
 * NoCommand to the no-command message and Close to the stop message. MessageConfigure writes onto
 * an AlarmItem. GetInitUserAction and GetUserAction return a UserActionItem built from InitAction
 * or DefaultAction.
 */
using System;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.Model.Valves;
using Trainer.UserTasksEngine;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class PumpCommandMessagesViewModel : ViewModelBase
    {
	    /// <summary>
	    /// Read only in the constructor to hand each wrapper its model object.
	    /// </summary>
	    private readonly PumpCommandMessages _model;


        public MessageViewInfoViewModel CmdRunMessage { get; }

        public MessageViewInfoViewModel NoCmdMessage { get; }

        public MessageViewInfoViewModel CmdStopMessage { get; }


        public PumpCommandMessagesViewModel(PumpCommandMessages model)
        {
	        // A null model throws ArgumentNullException.
	        _model = model ?? throw new ArgumentNullException(nameof(PumpCommandMessagesViewModel) + " argument model is null.");

            CmdRunMessage  = new MessageViewInfoViewModel("Пуск", _model.CmdRunMessage);
            NoCmdMessage   = new MessageViewInfoViewModel("Нет команды", _model.NoCmdMessage);
            CmdStopMessage = new MessageViewInfoViewModel("Стоп", _model.CmdStopMessage);
        }

        public void MessageConfigure(AlarmItem message, ICommandStateMessage commandState)
        {
	        // Each case writes "Name Description. Text" plus that message's two colors. Any
	        // ValveCommands value other than Open, NoCommand and Close leaves the item unchanged.
	        switch (commandState.CurrentCommand)
	        {
		        // Open stands for a pump start, so it takes the run message.
		        case ValveCommands.Open:
			        message.Message      = $"{commandState.Name} {commandState.Description}. {CmdRunMessage.Message}";
			        message.BackgroundColor = CmdRunMessage.BackgroundColor;
			        message.ForegroundColor = CmdRunMessage.ForegroundColor;
                    break;

		        case ValveCommands.NoCommand:
			        message.Message      = $"{commandState.Name} {commandState.Description}. {NoCmdMessage.Message}";
			        message.BackgroundColor = NoCmdMessage.BackgroundColor;
			        message.ForegroundColor = NoCmdMessage.ForegroundColor;
                    break;

		        // Close stands for a pump stop, so it takes the stop message.
		        case ValveCommands.Close:
			        message.Message      = $"{commandState.Name} {commandState.Description}. {CmdStopMessage.Message}";
			        message.BackgroundColor = CmdStopMessage.BackgroundColor;
			        message.ForegroundColor = CmdStopMessage.ForegroundColor;
                    break;
	        }
        }

        /// <summary>
        /// Maps the command the same way as MessageConfigure, but passes the name, description and
        /// chosen text to ApplyMessage on InitAction and returns the result.
        /// </summary>
        public UserActionItem GetInitUserAction(ICommandStateMessage commandState)
        {
	        switch (commandState.CurrentCommand)
	        {
		        case ValveCommands.Open:
			        return UserActionItem.InitAction
				                         .ApplyMessage(commandState.Name, commandState.Description, CmdRunMessage.Message);

		        case ValveCommands.NoCommand:
			        return UserActionItem.InitAction
				                         .ApplyMessage(commandState.Name, commandState.Description, NoCmdMessage.Message);

		        case ValveCommands.Close:
			        return UserActionItem.InitAction
				                         .ApplyMessage(commandState.Name, commandState.Description, CmdStopMessage.Message);

		        // Other command values produce null, which callers need to handle.
		        default:
			        return null;
	        }
        }

        /// <summary>
        /// Same mapping as GetInitUserAction but starts from DefaultAction; both switches need the
        /// same cases to stay consistent.
        /// </summary>
        public UserActionItem GetUserAction(ICommandStateMessage commandState)
        {
	        switch (commandState.CurrentCommand)
	        {
		        case ValveCommands.Open:
			        return UserActionItem.DefaultAction
				                         .ApplyMessage(commandState.Name, commandState.Description, CmdRunMessage.Message);

		        case ValveCommands.NoCommand:
			        return UserActionItem.DefaultAction
				                         .ApplyMessage(commandState.Name, commandState.Description, NoCmdMessage.Message);

		        case ValveCommands.Close:
			        return UserActionItem.DefaultAction
				                         .ApplyMessage(commandState.Name, commandState.Description, CmdStopMessage.Message);
                
		        // Other command values produce null here too.
		        default:
			        return null;
	        }
        }
	}
}
