/*
 * Wraps a template alarm with limit flags, a tag binding and trip details, and produces new alarms
 * from that template. GetAlarm copies the template with a new Id, sets the given priority and
 * condition, and then lets the MessageConfigure callback edit the copy using this object's fields.
 */
using System;
using DataAccess.CommonBinding;
using Trainer.Alarm.Storage.Interfaces;

namespace Trainer.Alarm.Storage;

public sealed class BlankAlarmItem : ILimitFieldsMessage
{
    public AlarmItem Alarm { get; }
    
    public bool HiHiEnabled { get; set; }
    public bool HiEnabled { get; set; }
    public bool LoEnabled { get; set; }
    public bool LoLoEnabled { get; set; }

    public string Name { get; set; }
    public string Description { get; set; }
    public object TripValue { get; set; }
    public TagBinding Binding { get; set; }

    public Action<AlarmItem, ILimitFieldsMessage> MessageConfigure { get; set; }
    
    public BlankAlarmItem(AlarmItem alarm) => Alarm = alarm;

    public AlarmItem GetAlarm(AlarmPriority priority, AlarmCondition condition)
    {
        var message = Alarm.Copy(false);
        message.Priority = priority;
        message.Condition = condition;
        MessageConfigureInvoker(message);

        return message;
    }

    /// <summary>
    /// Does nothing when no MessageConfigure callback is set.
    /// </summary>
    public void MessageConfigureInvoker(AlarmItem message) => MessageConfigure?.Invoke(message, this);
}
