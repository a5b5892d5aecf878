/*
 * Reduces one item's messages, or two existing states, to a group-indicator state. The alarm flag
 * comes from active critical messages and the warning flag from active high ones, each with its
 * worst acknowledgement. Concat merges two states into one.
 */
using System.Collections.Generic;
using System.Linq;
using Trainer.Alarm.Storage;

namespace Trainer.Alarm.GroupState
{
    /// <summary>
    /// Состояние группового сигнализатора элемента: есть ли активная авария (HH/LL) или предупреждение (HI/LO)
    /// и квитированы ли они.
    /// </summary>
    public sealed class GroupIndicatorState
    {
        public string ItemFullName { get; }
        public ProcessIndicators? Alarm { get; }
        public ProcessIndicators? Warning { get; }
        public AlarmState? AlarmAckState { get; }
        public AlarmState? WarningAckState { get; }

        public GroupIndicatorState(string itemFullName, ProcessIndicators? alarm, ProcessIndicators? warning,
            AlarmState? alarmAckState, AlarmState? warningAckState)
        {
            ItemFullName = itemFullName;
            Alarm = alarm;
            Warning = warning;
            AlarmAckState = alarmAckState;
            WarningAckState = warningAckState;
        }

        public GroupIndicatorState(string itemFullName, IEnumerable<AlarmItem> alarms)
        {
            ItemFullName = itemFullName;
            // Shelved messages are dropped before anything else, so they affect neither flags nor
            // acknowledgement.
            var unshelved = alarms.Where(e => e.Shelve == AlarmShelve.Unshelved).ToList();
            // Only Critical maps to the alarm side and High to the warning side; other priorities
            // are ignored.
            var alarmItems = unshelved.Where(e => e.Priority == AlarmPriority.Critical).ToList();
            var warningItems = unshelved.Where(e => e.Priority == AlarmPriority.High).ToList();

            // A flag needs an active message, but acknowledgement counts inactive ones too, so an
            // inactive unacknowledged message leaves Alarm null with AlarmAckState Unacknowledged.
            Alarm = alarmItems.Any(e => e.Status == AlarmStatus.Active) ? ProcessIndicators.Alarm : null;
            Warning = warningItems.Any(e => e.Status == AlarmStatus.Active) ? ProcessIndicators.Warning : null;
            AlarmAckState = GetAckState(alarmItems);
            WarningAckState = GetAckState(warningItems);
        }

        /// <summary>
        /// Объединяет состояния двух сигнализаторов в состояние группы с именем <paramref name="name"/>.
        /// </summary>
        public static GroupIndicatorState Concat(string name, GroupIndicatorState first, GroupIndicatorState second)
        {
            // Flags take the first non-null value, so either side having an alarm gives the group
            // an alarm.
            return new GroupIndicatorState(name,
                first.Alarm ?? second.Alarm,
                first.Warning ?? second.Warning,
                ConcatAckState(first.AlarmAckState, second.AlarmAckState),
                ConcatAckState(first.WarningAckState, second.WarningAckState));
        }

        private static AlarmState? GetAckState(List<AlarmItem> alarms)
        {
            // Null means no unshelved message of this priority; Acknowledged means all of them are
            // acknowledged.
            if (alarms.Any(e => e.State == AlarmState.Unacknowledged))
            {
                return AlarmState.Unacknowledged;
            }
            return alarms.Any() ? AlarmState.Acknowledged : null;
        }

        private static AlarmState? ConcatAckState(AlarmState? first, AlarmState? second)
        {
            // Unacknowledged wins over everything; otherwise Acknowledged with null gives
            // Acknowledged, and two nulls stay null.
            if (first == AlarmState.Unacknowledged || second == AlarmState.Unacknowledged)
            {
                return AlarmState.Unacknowledged;
            }
            return first ?? second;
        }
    }
}
