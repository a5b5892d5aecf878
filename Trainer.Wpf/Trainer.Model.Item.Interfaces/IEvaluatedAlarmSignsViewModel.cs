using Trainer.Alarm.Storage;

namespace Trainer.Model.Item.Interfaces
{
    /// <summary>
    /// Элемент, показывающий признаки тревог другой формы (проект подписывает его на событие этой формы).
    /// </summary>
    public interface IEvaluatedAlarmSignsViewModel
    {
        /// <summary>
        /// Имя формы, признаки тревог которой показывает элемент.
        /// </summary>
        string FormName { get; }

        /// <summary>
        /// Обработчик пересчёта признаков тревог формы.
        /// </summary>
        void EvaluatedAlarmSignsEventHandler(object sender, AlarmItemSignsEventArgs args);
    }
}
