/*
 * Turns a valve's current command (open, close or stop) into message text and colours. The
 * constructor wraps the model's three command messages with fixed labels. GetMessageInfo picks one
 * by ICommandStateMessage.CurrentCommand. The three public methods use that choice either to fill
 * an AlarmItem or to build a start-of-task or ordinary UserActionItem. A command with no matching
 * message yields no text and a null action.
 */
using System;
using Shared.MvvmHelpers;
using Trainer.Alarm.Storage;
using Trainer.Faceplates.MessageInfo.Interfaces;
using Trainer.Model.Valves;
using Trainer.UserTasksEngine;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    /// <summary>
    /// Сообщения о командах клапану: открыть, закрыть, стоп.
    /// </summary>
    public sealed class ValveCommandMessagesViewModel : ViewModelBase
    {
        public MessageViewInfoViewModel CmdOpenMessage { get; }

        public MessageViewInfoViewModel CmdCloseMessage { get; }

        public MessageViewInfoViewModel CmdStopMessage { get; }

        public ValveCommandMessagesViewModel(ValveCommandMessages model)
        {
            if (model == null)
            {
                // A null model is rejected before any message wrapper is created, so the three
                // properties are never left unset.
                throw new ArgumentNullException(nameof(ValveCommandMessagesViewModel) + " argument model is null.");
            }

            CmdOpenMessage = new MessageViewInfoViewModel("Открыть", model.CmdOpenMessage);
            CmdCloseMessage = new MessageViewInfoViewModel("Закрыть", model.CmdCloseMessage);
            CmdStopMessage = new MessageViewInfoViewModel("Стоп", model.CmdStopMessage);
        }

        /// <summary>
        /// Заполнить текст и цвета сообщения по текущей команде.
        /// </summary>
        public void MessageConfigure(AlarmItem message, ICommandStateMessage commandState)
        {
            // When the current command has no message the AlarmItem is left untouched. Otherwise
            // the text is "<Name> <Description>. <message>"; for example, name FV101, description
            // "Feed valve" and the Open message give "FV101 Feed valve. " followed by the open
            // text.
            var messageInfo = GetMessageInfo(commandState);
            if (messageInfo != null)
            {
                message.Message = $"{commandState.Name} {commandState.Description}. {messageInfo.Message}";
                message.BackgroundColor = messageInfo.BackgroundColor;
                message.ForegroundColor = messageInfo.ForegroundColor;
            }
        }

        /// <summary>
        /// Начальное действие оператора (состояние на старте задания) по текущей команде.
        /// </summary>
        public UserActionItem GetInitUserAction(ICommandStateMessage commandState)
        {
            var messageInfo = GetMessageInfo(commandState);
            // Returns null when the current command has no message; otherwise the name,
            // description and message text are applied to InitAction.
            return messageInfo == null ? null : UserActionItem.InitAction.ApplyMessage(commandState.Name, commandState.Description, messageInfo.Message);
        }

        /// <summary>
        /// Действие оператора по текущей команде.
        /// </summary>
        public UserActionItem GetUserAction(ICommandStateMessage commandState)
        {
            var messageInfo = GetMessageInfo(commandState);
            // Same selection as GetInitUserAction, but the message is applied to DefaultAction for
            // an ordinary operator action.
            return messageInfo == null ? null : UserActionItem.DefaultAction.ApplyMessage(commandState.Name, commandState.Description, messageInfo.Message);
        }

        private MessageViewInfoViewModel GetMessageInfo(ICommandStateMessage commandState)
        {
            // Commands other than Open, Close and Stop map to null, which every caller above
            // treats as "no message".
            return commandState.CurrentCommand switch
            {
                ValveCommands.Open => CmdOpenMessage,
                ValveCommands.Close => CmdCloseMessage,
                ValveCommands.Stop => CmdStopMessage,
                _ => null
            };
        }
    }
}
