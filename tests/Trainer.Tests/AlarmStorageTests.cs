/*
 * Exercises AlarmsStoragesContainer through a single storage owned by Item. The constructor points
 * the static CommonSettings at a fresh project directory, registers the owner and connects;
 * Dispose closes the container after each test. Storage work completes asynchronously, so
 * assertions go through Single, which polls until exactly one stored alarm matches. The tests
 * cover adding with a group indicator event, acknowledging, limit crossings through
 * BlankAlarmItem, shelving, depth-based removal and reset.
 */
using System;
using System.IO;
using System.Linq;
using Trainer.Alarm.GroupState;
using Trainer.Alarm.Storage;
using Trainer.Alarm.Storage.Internal;
using Trainer.Settings.Common;
using Xunit;

namespace Trainer.Tests
{
    [Collection(CommonSettingsCollection.Name)]
    public sealed class AlarmStorageTests : IDisposable
    {
        /// <summary>
        /// Owner name and alarm key: AddStorage, Get, Acknowledge, Shelve and Inactive all address
        /// the storage by this string.
        /// </summary>
        private const string Item = "Form1.Valve 1";
        private readonly AlarmsStoragesContainer _storage;

        public AlarmStorageTests()
        {
            // The settings are assigned before the container is created and connected. A depth of
            // 3600 s is what puts the two-hour-old alarm in the last test outside the window: 7200
            // s is greater than 3600 s.
            CommonSettings.ProjectDirectory = TestEnvironment.NewProjectDirectory();
            CommonSettings.MessagesStorageDepthInSeconds = 3600;
            CommonSettings.MessagesStorageIsDisabled = false;
            _storage = new AlarmsStoragesContainer();
            _storage.AddStorage(new AlarmOwner { ItemFullName = Item });
            _storage.Connect();
        }

        public void Dispose() => _storage.Close();

        /// <summary>
        /// Builds a fresh active, unacknowledged, unshelved alarm; tripTicks sets its age against
        /// the storage depth.
        /// </summary>
        private static AlarmItem NewAlarm(AlarmCondition condition, AlarmPriority priority, long tripTicks) => new AlarmItem
        {
            ItemFullName = Item,
            Source = "U1.FIC101.PV",
            Condition = condition,
            Priority = priority,
            State = AlarmState.Unacknowledged,
            Status = AlarmStatus.Active,
            Shelve = AlarmShelve.Unshelved,
            TripTicks = tripTicks,
        };

        /// <summary>
        /// WaitFor re-checks every 20 ms up to TimeoutMs, and the count must be exactly one, so a
        /// duplicate also fails the wait; the list is then queried again to return the match.
        /// </summary>
        private AlarmItem Single(Func<AlarmItem, bool> condition)
        {
            Assert.True(TestEnvironment.WaitFor(() => _storage.Get(Item).Count(condition) == 1));
            return _storage.Get(Item).Single(condition);
        }

        [Fact]
        public void AlarmIsStoredInProjectFileAndReadBackAcknowledged()
        {
            GroupIndicatorState addedState = null;
            // The handler runs off the test thread, so the captured state is polled for rather
            // than read at once.
            _storage.AddItemEvent += (s, e) => addedState = e.GroupState;
            var alarm = NewAlarm(AlarmCondition.HI, AlarmPriority.High, DateTime.Now.Ticks);

            _storage.Add(alarm);

            Assert.True(TestEnvironment.WaitFor(() => addedState != null));
            // A HI alarm with High priority is expected to show as a Warning indicator that is
            // still unacknowledged.
            Assert.Equal(ProcessIndicators.Warning, addedState.Warning);
            Assert.Equal(AlarmState.Unacknowledged, addedState.WarningAckState);
            Assert.True(File.Exists(Path.Combine(CommonSettings.ProjectDirectory, "Database", "Alarms", "Storage1.db")));

            // Acknowledgement goes by owner and Id; the read-back must keep the same Id and
            // condition.
            _storage.Acknowledge(Item, alarm.Id);

            var stored = Single(e => e.State == AlarmState.Acknowledged);
            Assert.Equal(alarm.Id, stored.Id);
            Assert.Equal(AlarmCondition.HI, stored.Condition);
        }

        [Fact]
        public void LimitCrossingRaisesAndDeactivatesConditions()
        {
            // HiEnabled opts this point into HI entries; MessageConfigure builds each message from
            // Name and condition, which gives "FIC101 HI" below.
            var blank = new BlankAlarmItem(NewAlarm(AlarmCondition.NORMAL, AlarmPriority.High, DateTime.Now.Ticks))
            {
                HiEnabled = true,
                MessageConfigure = (alarm, fields) => alarm.Message = $"{fields.Name} {alarm.Condition}",
                Name = "FIC101",
            };

            // Crossing up to HH with HiEnabled is expected to store two entries: HH raised to
            // Critical, and HI.
            _storage.AddChangeStateTo(AlarmCondition.HH, blank);

            Assert.Equal(AlarmPriority.Critical, Single(e => e.Condition == AlarmCondition.HH).Priority);
            Assert.Equal("FIC101 HI", Single(e => e.Condition == AlarmCondition.HI).Message);

            blank.Alarm.TripTicks = DateTime.Now.Ticks + 1;
            _storage.AddChangeStateTo(AlarmCondition.LO, blank);

            // the new condition is stored before the old ones are deactivated: wait for each state
            Single(e => e.Condition == AlarmCondition.LO && e.Status == AlarmStatus.Active);
            Single(e => e.Condition == AlarmCondition.HH && e.Status == AlarmStatus.Inactive);
            Single(e => e.Condition == AlarmCondition.HI && e.Status == AlarmStatus.Inactive);

            // LO takes its High priority from the blank alarm, so deactivating the source at High
            // priority reaches it.
            _storage.Inactive(Item, "U1.FIC101.PV", AlarmPriority.High);
            Single(e => e.Condition == AlarmCondition.LO && e.Status == AlarmStatus.Inactive);
        }

        [Fact]
        public void ShelveKeepsUnshelveTimeAndUnshelveRestores()
        {
            var alarm = NewAlarm(AlarmCondition.LL, AlarmPriority.Critical, DateTime.Now.Ticks);
            _storage.Add(alarm);
            // Waits for the add to land before shelving, so the shelve finds the alarm.
            Single(e => e.Id == alarm.Id);
            var unshelveTime = DateTime.Now.AddMinutes(10);

            _storage.Shelve(Item, alarm.Id, unshelveTime);

            var shelved = Single(e => e.Shelve == AlarmShelve.Shelved);
            // The requested unshelve time is expected back unchanged, tick for tick.
            Assert.Equal(unshelveTime.Ticks, shelved.UnshelveTicks);
            // Shelved alarms are not counted as active; with no other alarm stored, there is no
            // most important one.
            Assert.Null(AlarmItem.GetMostImportantActiveAlarmItem(_storage.Get(Item)));

            _storage.Unshelve(Item, alarm.Id);

            Single(e => e.Shelve == AlarmShelve.Unshelved);
            Assert.Equal(alarm.Id, AlarmItem.GetMostImportantActiveAlarmItem(_storage.Get(Item)).Id);
        }

        [Fact]
        public void AlarmsOlderThanDepthAreRemovedAndResetClearsStorageAndProcessingGoesOn()
        {
            // Tripped two hours ago, which is 7200 s, against a 3600 s depth.
            var old = NewAlarm(AlarmCondition.HI, AlarmPriority.High, DateTime.Now.AddHours(-2).Ticks);
            var removed = 0;
            // Sums every removed item across events, since one event can carry several.
            _storage.RemovedItemsEvent += (s, e) => removed += e.ItemArgsCollection.Count();

            _storage.Add(old);
            _storage.Add(NewAlarm(AlarmCondition.HH, AlarmPriority.Critical, DateTime.Now.Ticks));

            // The current HH alarm has to be stored; only then is the old one checked for removal.
            Single(e => e.Condition == AlarmCondition.HH);
            Assert.True(TestEnvironment.WaitFor(() => removed >= 1));
            Assert.DoesNotContain(_storage.Get(Item), e => e.Id == old.Id);

            _storage.Reset();

            // Checked without waiting: Reset is expected to have emptied the storage by the time
            // it returns.
            Assert.Empty(_storage.Get(Item));
            // A new add and acknowledge after Reset show that processing still works.
            var afterReset = NewAlarm(AlarmCondition.LO, AlarmPriority.High, DateTime.Now.Ticks);
            _storage.Add(afterReset);
            Single(e => e.Id == afterReset.Id);
            _storage.Acknowledge(Item, afterReset.Id);
            Single(e => e.Id == afterReset.Id && e.State == AlarmState.Acknowledged);
        }
    }
}
