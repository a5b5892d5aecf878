/*
 * Compares the underlying values of three enums, so declaration order in AlarmPriority,
 * AlarmStatus and AlarmState sets the ranking.
 */
using System;
using Trainer.Alarm.Storage;

namespace Trainer.Alarm.Controls
{
    /// <summary>
    /// Ключ сортировки сообщений по важности: приоритет, затем активность, затем квитирование.
    /// Меньший ключ — более важное сообщение.
    /// </summary>
    public readonly struct Criticalness : IComparable<Criticalness>
    {
        private readonly AlarmPriority _priority;
        private readonly AlarmState _state;
        private readonly AlarmStatus _status;

        public Criticalness(AlarmPriority priority, AlarmState state, AlarmStatus status)
        {
            _priority = priority;
            _state = state;
            _status = status;
        }

        public int CompareTo(Criticalness other)
        {
            // Priority is checked first, so a Critical Inactive message still precedes a High
            // Active one.
            int result = _priority.CompareTo(other._priority);
            if (result == 0)
            {
                // Status is compared before state, despite field order: Active ranks ahead of
                // Inactive, then Unacknowledged ahead of Acknowledged.
                result = _status.CompareTo(other._status);
            }
            return result != 0 ? result : _state.CompareTo(other._state);
        }
    }
}
