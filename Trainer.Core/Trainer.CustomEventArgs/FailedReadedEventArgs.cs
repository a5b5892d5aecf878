using System;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Переменная не прочитана: источник и время попытки чтения.
    /// </summary>
    public class FailedReadedEventArgs : EventArgs
    {
        public string Source { get; }
        public long Ticks { get; }

        public FailedReadedEventArgs(string source, long ticks)
        {
            Source = source;
            Ticks = ticks;
        }
    }
}
