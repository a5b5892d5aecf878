/*
 * Holds one alarm record whose Id is marked as the key for both MongoDB and LiteDB, plus static
 * helpers that pick alarms from a set. The static constructor tells LiteDB's global mapper how to
 * rebuild that ObjectId from a stored document. The helpers count an alarm as active only when its
 * Status is Active and its Shelve is Unshelved.
 */
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using MongoDB.Bson;
using ObjectId = MongoDB.Bson.ObjectId;

namespace Trainer.Alarm.Storage;

public class AlarmItem
{
    [MongoDB.Bson.Serialization.Attributes.BsonId, LiteDB.BsonId] // MongoDB and LiteDB
    public ObjectId Id { get; set; }
    
    public string ItemFullName { get; set; }
    public AlarmPriority Priority { get; set; }
    
    public AlarmState State { get; set; }
    public AlarmStatus Status { get; set; }
    public AlarmShelve Shelve { get; set; }
    
    public long UnshelveTicks { get; set; }
    public long TripTicks { get; set; }
    
    public string Location { get; set; }
    public string Source { get; set; }
    public AlarmCondition Condition { get; set; }
    public string Message { get; set; }

    public string BackgroundColor { get; set; }
    public string ForegroundColor { get; set; }
    public string Username { get; set; }

    static AlarmItem() // LiteDB
    {   
        // Rebuilds the ObjectId from the TimeStamp, Machine, Pid and Increment fields of the
        // stored document; Pid is narrowed to short to fit the constructor.
        BsonMapper.Global.Entity<ObjectId>().Ctor(doc => new ObjectId(
            doc["TimeStamp"].AsInt32,
            doc["Machine"].AsInt32,
            (short)doc["Pid"].AsInt32,
            doc["Increment"].AsInt32));
    }
    public AlarmItem()
    {
        Id = ObjectId.GenerateNewId();
    }
    /// <summary>
    /// With isBlank true the Id keeps its default value; otherwise a new Id is generated.
    /// </summary>
    public AlarmItem(bool isBlank)
    {
        if (!isBlank) 
            Id = ObjectId.GenerateNewId();
    }
    
    /// <summary>
    /// Copies only the state fields; identity, text, priority, condition and trip time stay as they
    /// were.
    /// </summary>
    public void CopyFrom(AlarmItem alarm)
    {
        State = alarm.State;
        Status = alarm.Status;
        Shelve = alarm.Shelve;
        UnshelveTicks = alarm.UnshelveTicks;
    }
    /// <summary>
    /// Id is never copied: the copy gets a new Id when isBlank is false and the default otherwise.
    /// </summary>
    public AlarmItem Copy(bool isBlank)
    {
        return new AlarmItem(isBlank)
        {
            ItemFullName = ItemFullName,
            Priority = Priority,
            State = State,
            Status = Status,
            Shelve = Shelve,
            UnshelveTicks = UnshelveTicks,
            TripTicks = TripTicks,
            Location = Location,
            Source = Source,
            Condition = Condition,
            Message = Message,
            BackgroundColor = BackgroundColor,
            ForegroundColor = ForegroundColor,
            Username = Username,
        };
    }
    
    /// <summary>
    /// Picks the lowest Priority value among active unshelved alarms, and breaks ties with the
    /// largest TripTicks. Example: priorities 2,1,1 with TripTicks 10,5,9 give the priority-1 alarm
    /// with TripTicks 9. Returns null when none are active.
    /// </summary>
    public static AlarmItem GetMostImportantActiveAlarmItem(IEnumerable<AlarmItem> alarms)
    {
        var activeAlarms = alarms.Where(e => e.Status == AlarmStatus.Active && e.Shelve == AlarmShelve.Unshelved);
        // Materialises the filter once, so Any and Min don't each re-run it over the input.
        var alarmItems = activeAlarms as AlarmItem[] ?? activeAlarms.ToArray();
        if (alarmItems.Any())
        {
            var criticalness = alarmItems.Min(e => e.Priority);
            var filtered = alarmItems.Where(e => e.Priority == criticalness);
            var mostCriticalAlarms = filtered as AlarmItem[] ?? filtered.ToArray();
            if (mostCriticalAlarms.Any())
            {
                return mostCriticalAlarms.OrderByDescending(e => e.TripTicks).FirstOrDefault();
            }
        }

        return null;
    }
    
    public static bool HasUnacknowledgedActiveAlarmItem(IEnumerable<AlarmItem> alarms) =>
        alarms.Any(e => e.State == AlarmState.Unacknowledged && e.Status == AlarmStatus.Active && e.Shelve == AlarmShelve.Unshelved);
    
    public static bool HasActiveAlarmItem(IEnumerable<AlarmItem> alarms) =>
        alarms.Any(e => e.Status == AlarmStatus.Active && e.Shelve == AlarmShelve.Unshelved);
}
