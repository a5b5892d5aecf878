using Trainer.Alarm.Storage.Interfaces;

namespace Trainer.Alarm.Storage.AmbientContext
{
    /// <summary>
    /// Хранилище сообщений, общее для всего приложения.
    /// </summary>
    public static class AlarmStorageContext
    {
        public static IMessagesStorage Storage { get; set; }
    }
}
