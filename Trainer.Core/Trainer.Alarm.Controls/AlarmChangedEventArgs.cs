using System;
using Trainer.Alarm.Controls.Interfaces;

namespace Trainer.Alarm.Controls
{
    /// <summary>
    /// Аргументы события смены текущего сообщения элемента: сообщение, норма (нет сообщения) или отказ.
    /// </summary>
    public class AlarmChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Сообщения нет: элемент в норме.
        /// </summary>
        public static AlarmChangedEventArgs Normal { get; } = new AlarmChangedEventArgs(null, false);

        /// <summary>
        /// Сообщения нет: отказ чтения данных элемента.
        /// </summary>
        public static AlarmChangedEventArgs Failed { get; } = new AlarmChangedEventArgs(null, true);

        public AlarmChangedEventArgs(IAlarmItemViewModel alarm) : this(alarm, false)
        {
        }

        private AlarmChangedEventArgs(IAlarmItemViewModel alarm, bool isFailed)
        {
            Alarm = alarm;
            IsFailed = isFailed;
        }

        /// <summary>
        /// Текущее сообщение элемента или <c>null</c>.
        /// </summary>
        public IAlarmItemViewModel Alarm { get; }

        /// <summary>
        /// <c>true</c>, если элемент в отказе.
        /// </summary>
        public bool IsFailed { get; }
    }
}
