/*
 * Contract for the message store: mutations go through its methods, and subscribers learn of
 * additions, updates and removals through its events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace Trainer.Alarm.Storage.Interfaces
{
    /// <summary>
    /// Хранилище сообщений (тревог и действий оператора) с событиями об изменениях.
    /// </summary>
    public interface IMessagesStorage
    {
        /// <summary>
        /// Additions and updates each have a single-item and a batch event; removal has only the
        /// batch one.
        /// </summary>
        event EventHandler<AlarmItemEventArgs> AddItemEvent;
        event EventHandler<AlarmItemsEventArgs> AddItemsEvent;
        event EventHandler<AlarmItemEventArgs> UpdateItemEvent;
        event EventHandler<AlarmItemsEventArgs> UpdateItemsEvent;
        event EventHandler<AlarmItemsEventArgs> RemovedItemsEvent;

        void AddStorage(AlarmOwner owner);
        void Connect();
        IEnumerable<AlarmItem> Get();
        IEnumerable<AlarmItem> Get(string itemFullName);
        void Add(AlarmItem alarm);
        void Reset();
        void Close();
        void Inactive(string itemFullName, string binding, AlarmPriority priority);
        /// <summary>
        /// The overloads take an item's full name alone, one message id within it, or many ids
        /// grouped by item full name in a lookup.
        /// </summary>
        void Acknowledge(string itemFullName);
        void Acknowledge(string itemFullName, ObjectId alarmId);
        void Acknowledge(ILookup<string, ObjectId> alarmIds);
        void Shelve(string itemFullName, ObjectId alarmId, DateTime unshelveTime);
        void Unshelve(string itemFullName, ObjectId alarmId);
        void AddChangeStateTo(AlarmCondition condition, BlankAlarmItem blankAlarm);
    }
}
