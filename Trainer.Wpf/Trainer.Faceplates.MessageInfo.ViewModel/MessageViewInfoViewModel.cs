/*
 * Exposes one MessageViewInfo for binding. Each read and write of Message and the two colors goes
 * straight to the wrapped object, and each write raises a change notification. Because the model
 * object is shared rather than copied, an edit made here changes the object held by the owning
 * messages class.
 */
using System;
using Shared.MvvmHelpers;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class MessageViewInfoViewModel : ViewModelBase
    {
	    private readonly MessageViewInfo _model;


        /// <summary>
        /// A caption fixed at construction. It lives only on the wrapper, not in MessageViewInfo,
        /// so it cannot be edited through the model.
        /// </summary>
        public string MessageName { get; }

        public string Message
        {
            get => _model.Message;
            set
            {
				_model.Message = value;

                // Raised on every set, even when the new value equals the old one.
                OnPropertyChanged(nameof(Message));
            }
        }

        public string BackgroundColor
        {
            get => _model.BackgroundColor;
            set
            {
                _model.BackgroundColor = value;

                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string ForegroundColor
        {
            get => _model.ForegroundColor;
            set
            {
				_model.ForegroundColor = value;

                OnPropertyChanged(nameof(ForegroundColor));
            }
        }


    public MessageViewInfoViewModel(string messageName, MessageViewInfo model)
    {
        // A null model throws ArgumentNullException; the messageName argument is not checked.
        _model = model ?? throw new ArgumentNullException(nameof(MessageViewInfoViewModel) + " argument model is null.");

        MessageName = messageName;
    }
    }
}
