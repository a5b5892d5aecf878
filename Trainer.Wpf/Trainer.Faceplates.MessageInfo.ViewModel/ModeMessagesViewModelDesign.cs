/*
 * Supplies fixed sample data with the same six property names as ModeMessagesViewModel. The data
 * are MessageViewInfoViewModelDesign objects rather than wrappers over a ModeMessages model.
 */
using System.Windows.Media;
using Trainer.Faceplates.MessageInfo.ViewModel.Design;

namespace Trainer.Faceplates.MessageInfo.ViewModel
{
    public sealed class ModeMessagesViewModelDesign
    {
        /// <summary>
        /// These properties are get-only, unlike the init properties of the other design classes,
        /// so they can be set only in this constructor.
        /// </summary>
        public MessageViewInfoViewModelDesign ManMessage { get; }

        public MessageViewInfoViewModelDesign AutoMessage { get; }

        public MessageViewInfoViewModelDesign CasMessage { get; }

        public MessageViewInfoViewModelDesign RemoteMessage { get; }

        public MessageViewInfoViewModelDesign LocalMessage { get; }

        public MessageViewInfoViewModelDesign DetachMessage { get; }


        public ModeMessagesViewModelDesign()
        {
            // The texts repeat the ModeMessages defaults. All six modes share a teal background
            // with white text, so in this data the modes differ only by text.
            ManMessage    = new MessageViewInfoViewModelDesign("Режим РУЧНОЙ", Colors.Teal.ToString(), Colors.White.ToString());
            AutoMessage   = new MessageViewInfoViewModelDesign("Режим АВТО", Colors.Teal.ToString(), Colors.White.ToString());
            CasMessage    = new MessageViewInfoViewModelDesign("Режим КАС.", Colors.Teal.ToString(), Colors.White.ToString());
            RemoteMessage = new MessageViewInfoViewModelDesign("Режим ДИСТ.", Colors.Teal.ToString(), Colors.White.ToString());
            LocalMessage  = new MessageViewInfoViewModelDesign("Режим МЕСТНЫЙ", Colors.Teal.ToString(), Colors.White.ToString());
            DetachMessage = new MessageViewInfoViewModelDesign("ОТКЛЮЧИТЬ", Colors.Teal.ToString(), Colors.White.ToString());
        }
    }
}
