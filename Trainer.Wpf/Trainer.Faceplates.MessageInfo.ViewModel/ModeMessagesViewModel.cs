/*
 * Builds alarm text, colors and user-action records for an item's operating mode. Six
 * MessageViewInfoViewModel wrappers, one per mode, are created from the ModeMessages model and
 * edit its objects directly. Each public method checks the flags of IModeStateMessage in a fixed
 * order (Man, Auto, Cas, Remote, Local, Detach) and uses the wrapper of the first flag that is
 * set. MessageConfigure writes onto an AlarmItem. GetInitUserAction and GetUserAction return a
 * UserActionItem built from InitAction or DefaultAction, or null when no flag is set.
 */
using System;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.UserTasksEngine;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class ModeMessagesViewModel : ViewModelBase
	{
		/// <summary>
		/// Used only in the constructor to give each wrapper its model object.
		/// </summary>
		private readonly ModeMessages _model;


        public MessageViewInfoViewModel ManMessage { get; }

        public MessageViewInfoViewModel AutoMessage { get; }

        public MessageViewInfoViewModel CasMessage { get; }

		public MessageViewInfoViewModel RemoteMessage { get; }

		public MessageViewInfoViewModel LocalMessage { get; }

		public MessageViewInfoViewModel DetachMessage { get; }


        public ModeMessagesViewModel(ModeMessages model)
        {
	        // A null model throws ArgumentNullException before any wrapper exists.
	        _model = model ?? throw new ArgumentNullException(nameof(ModeMessagesViewModel) + " argument model is null.");

            // These captions are fixed on the wrappers and are not part of MessageViewInfo. The
            // editable texts and colors come from the model.
            ManMessage    = new MessageViewInfoViewModel("Режим РУЧНОЙ", _model.ManMessage);
            AutoMessage   = new MessageViewInfoViewModel("Режим АВТО", _model.AutoMessage);
            CasMessage    = new MessageViewInfoViewModel("Режим КАС.", _model.CasMessage);
            RemoteMessage = new MessageViewInfoViewModel("Режим ДИСТ.", _model.RemoteMessage);
            LocalMessage  = new MessageViewInfoViewModel("Режим МЕСТНЫЙ", _model.LocalMessage);
            DetachMessage = new MessageViewInfoViewModel("ОТКЛЮЧИТЬ", _model.DetachMessage);
        }

        public void MessageConfigure(AlarmItem message, IModeStateMessage modeState)
        {
	        // Checks run in priority order and stop at the first match. If both IsManModeSelected
	        // and IsAutoModeSelected are true, only the manual message is applied.
	        if (modeState.IsManModeSelected)
	        {
		        MessageConfigure(message, modeState, ManMessage);
                return;
	        }

	        if (modeState.IsAutoModeSelected)
	        {
		        MessageConfigure(message, modeState, AutoMessage);
		        return;
	        }

            if (modeState.IsCasModeSelected)
            {
	            MessageConfigure(message, modeState, CasMessage);
	            return;
            }

            if (modeState.IsRemoteModeSelected)
            {
	            MessageConfigure(message, modeState, RemoteMessage);
	            return;
            }

            if (modeState.IsLocalModeSelected)
            {
	            MessageConfigure(message, modeState, LocalMessage);
	            return;
            }

            // The last check has no return because nothing follows it. With no flag set, the item
            // keeps its previous text and colors.
            if (modeState.IsDetachModeSelected)
            {
	            MessageConfigure(message, modeState, DetachMessage);
            }
        }

        private void MessageConfigure(AlarmItem message, IModeStateMessage modeState, MessageViewInfoViewModel messageInfo)
        {
	        // Replaces the item's text with "Name Description. Text", using the same layout as the
	        // other message view models but with no value suffix.
	        message.Message = $"{modeState.Name} {modeState.Description}. {messageInfo.Message}";

	        message.BackgroundColor = messageInfo.BackgroundColor;
	        message.ForegroundColor = messageInfo.ForegroundColor;
        }

        /// <summary>
        /// Uses the same flag order as MessageConfigure but returns a result. That result is
        /// InitAction with the mode's name, description and configured text passed to ApplyMessage.
        /// </summary>
        public UserActionItem GetInitUserAction(IModeStateMessage modeState)
        {
	        if (modeState.IsManModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, ManMessage.Message);
	        }

	        if (modeState.IsAutoModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, AutoMessage.Message);
	        }

	        if (modeState.IsCasModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, CasMessage.Message);
	        }

	        if (modeState.IsRemoteModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, RemoteMessage.Message);
	        }

	        if (modeState.IsLocalModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, LocalMessage.Message);
	        }

	        if (modeState.IsDetachModeSelected)
	        {
		        return UserActionItem.InitAction
		                             .ApplyMessage(modeState.Name, modeState.Description, DetachMessage.Message);
	        }

	        // Null means no mode flag was set; a caller that uses the result without checking
	        // would throw NullReferenceException.
	        return null;
        }

        /// <summary>
        /// Matches GetInitUserAction branch for branch but starts from DefaultAction. A new mode
        /// needs a branch in all three public methods for them to agree.
        /// </summary>
        public UserActionItem GetUserAction(IModeStateMessage modeState)
        {
	        if (modeState.IsManModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, ManMessage.Message);
	        }

	        if (modeState.IsAutoModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, AutoMessage.Message);
	        }

	        if (modeState.IsCasModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, CasMessage.Message);
	        }

	        if (modeState.IsRemoteModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, RemoteMessage.Message);
	        }

	        if (modeState.IsLocalModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, LocalMessage.Message);
	        }

	        if (modeState.IsDetachModeSelected)
	        {
		        return UserActionItem.DefaultAction
		                             .ApplyMessage(modeState.Name, modeState.Description, DetachMessage.Message);
	        }

	        // No selected mode yields null here as well.
	        return null;
        }
    }
}
