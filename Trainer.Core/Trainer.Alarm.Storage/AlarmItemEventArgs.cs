/*
 * Pairs one alarm with the group indicator state it was reported under; both are fixed by the
 * constructor.
 */
using System;
using Trainer.Alarm.GroupState;

namespace Trainer.Alarm.Storage;

public class AlarmItemEventArgs : EventArgs
{
    public AlarmItem Alarm { get; private set; }
    public GroupIndicatorState GroupState { get; private set; }

    public AlarmItemEventArgs(AlarmItem alarm, GroupIndicatorState groupState)
    {
        Alarm = alarm;
        GroupState = groupState;
    }
}
