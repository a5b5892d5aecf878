using Trainer.Alarm.GroupState;

namespace Trainer.GroupIndicator.Interfaces
{
    /// <summary>
    /// Модель представления группового сигнализатора.
    /// </summary>
    public interface IGroupIndicatorViewModel
    {
        /// <summary>
        /// Текущее состояние.
        /// </summary>
        GroupIndicatorState GroupState { get; }

        /// <summary>
        /// Задаёт состояние.
        /// </summary>
        void SetGroupState(GroupIndicatorState state);
    }
}
