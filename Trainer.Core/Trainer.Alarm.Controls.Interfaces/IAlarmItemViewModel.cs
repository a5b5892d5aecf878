using Trainer.Alarm.Storage;

namespace Trainer.Alarm.Controls.Interfaces
{
    /// <summary>
    /// Сообщение (тревога), показанное элементом или лицевой панелью.
    /// </summary>
    public interface IAlarmItemViewModel
    {
        /// <summary>
        /// Квитирование сообщения.
        /// </summary>
        AlarmState State { get; }

        /// <summary>
        /// Условие срабатывания сообщения.
        /// </summary>
        AlarmCondition Condition { get; }
    }
}
