using System;

namespace Trainer.Alarm.Controls
{
    /// <summary>
    /// Ключ сортировки сообщений по времени срабатывания; при равном времени — по имени элемента.
    /// </summary>
    public readonly struct GuidTimeKey : IComparable<GuidTimeKey>
    {
        private readonly string _itemFullName;
        private readonly long _tripTicks;

        public GuidTimeKey(string itemFullName, long tripTicks)
        {
            _itemFullName = itemFullName;
            _tripTicks = tripTicks;
        }

        public int CompareTo(GuidTimeKey other)
        {
            int result = _tripTicks.CompareTo(other._tripTicks);
            return result != 0 ? result : string.CompareOrdinal(_itemFullName, other._itemFullName);
        }
    }
}
