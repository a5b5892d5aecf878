using System;

namespace Trainer.CustomEventArgs
{
    /// <summary>
    /// Переход к списку сообщений.
    /// </summary>
    public class TransitionToAlarmsEventArgs : EventArgs
    {
    }
}
