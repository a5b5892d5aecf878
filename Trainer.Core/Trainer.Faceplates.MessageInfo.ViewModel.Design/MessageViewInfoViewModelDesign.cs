namespace Trainer.Faceplates.MessageInfo.ViewModel.Design
{
    /// <summary>
    /// Данные сообщения для дизайнера: текст и цвета фона и текста.
    /// </summary>
    public sealed class MessageViewInfoViewModelDesign
    {
        public string Message { get; set; }
        public string BackgroundColor { get; set; }
        public string ForegroundColor { get; set; }

        public MessageViewInfoViewModelDesign(string message, string backgroundColor, string foregroundColor)
        {
            Message = message;
            BackgroundColor = backgroundColor;
            ForegroundColor = foregroundColor;
        }
    }
}
