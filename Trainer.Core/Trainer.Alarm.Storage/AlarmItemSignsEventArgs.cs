/*
 * Settable event data: an attention flag, whether an alarm exists, and the most important active
 * alarm.
 */
using System;

namespace Trainer.Alarm.Storage;

public class AlarmItemSignsEventArgs : EventArgs
{
    public bool AttentionValue { get; set; }
    public bool HasAlarm { get; set; }
    public AlarmItem MostImportantActiveAlarm { get; set; }
}
