/*
 * Keeps alarm messages in a LiteDB file for this instance, with one collection for each registered
 * owner, and raises add, update and removal events as the stored data changes. Callers register
 * owners with AddCollection. The public operations then check the owner, change alarm objects in
 * memory and pass them to the AlarmsProcessor with an Insert, Update or ProcessChangeStateTo
 * callback that writes them. Each write trims messages older than the storage depth. It then
 * recomputes that owner's GroupIndicatorState into a shared dictionary and raises events that
 * carry that state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using Trainer.Alarm.GroupState;
using Trainer.Settings.Common;
using ObjectId = MongoDB.Bson.ObjectId;

namespace Trainer.Alarm.Storage.Internal
{
	internal sealed class MessagesLocalDatabase
	{
		internal event EventHandler<AlarmItemEventArgs> AddItemEvent;
		internal event EventHandler<AlarmItemEventArgs> UpdateItemEvent;
		internal event EventHandler<AlarmItemsEventArgs> UpdateItemsEvent;
		internal event EventHandler<AlarmItemsEventArgs> RemovedItemsEvent;

		/// <summary>
		/// Limit, in characters, on the combined length of all registered collection names,
		/// enforced by CanAddCollection.
		/// </summary>
		private const int MaxTotalSizeCollectionNames = 8000;

		private AlarmsProcessor _processor;
		// LiteDB 5 ломается насовсем («page type must be collection page»), если коллекцию читают из другого потока,
		// пока первая вставка её создаёт: чтение из других потоков и вставка идут по очереди.
		private readonly object _databaseLock = new object();
		/// <summary>
		/// Registered owners keyed by ItemFullName; every lookup of a collection name goes through
		/// this map, so an alarm whose ItemFullName is missing here is either skipped or makes the
		/// indexer throw.
		/// </summary>
		private Dictionary<string, AlarmOwner> _owners;
		/// <summary>
		/// Latest group state per ItemFullName, written only by EvaluateGroupState and read back by
		/// the batch Update to attach states to its events.
		/// </summary>
		private readonly Dictionary<string, GroupIndicatorState> _groupStatesDictionary;

		internal int OrderNumber { get; }
		internal LiteDatabase Database { get; }

		/// <summary>
		/// Recomputed on each call by summing the lengths of all registered collection names.
		/// </summary>
		internal int TotalSizeCollectionNames => _owners.Values.Sum(owner => owner.CollectionName.Length);
		/// <summary>
		/// Alarm with the greatest TripTicks seen by Add or by the inserts of ProcessChangeStateTo;
		/// maintained by SetLastMessage.
		/// </summary>
		internal AlarmItem LastAlarm { get; private set; }

		internal MessagesLocalDatabase(int orderNumber, AlarmsProcessor processor)
		{
			_processor = processor;
			// OrderNumber must be set before GetConnectionString runs on the next line, because
			// the file name is built from it.
			OrderNumber = orderNumber;
			Database = new LiteDatabase(GetConnectionString());
			_owners = new Dictionary<string, AlarmOwner>();
			_groupStatesDictionary = new Dictionary<string, GroupIndicatorState>();
		}

		internal bool CanAddCollection(string collectionName)
		{
			// The name must be strictly shorter than the remaining budget: with 7990 characters
			// used, 10 remain, so a 9-character name is accepted and a 10-character name is
			// refused.
			return MaxTotalSizeCollectionNames - TotalSizeCollectionNames > collectionName.Length;
		}

		internal void AddCollection(AlarmOwner owner)
		{
			// A second owner with the same ItemFullName is ignored, and the first registration
			// keeps its collection name.
			if (!HasOwner(owner))
			{
				_owners.Add(owner.ItemFullName, owner);
			}
		}

		private ConnectionString GetConnectionString()
		{
			// For example, OrderNumber 2 gives ProjectDirectory/Database/Alarms/Storage2.db; the
			// folder is created first so that LiteDatabase can create the file there.
			var path = Path.Combine(CommonSettings.ProjectDirectory, "Database", "Alarms",
									$"Storage{OrderNumber}.db");
			var dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			return new ConnectionString(path);
		}

		internal IEnumerable<AlarmItem> Get()
		{
			var alarms = new List<AlarmItem>();
			if (Database == null)
			{
				return alarms;
			}
			// Reads every owner's collection in turn and takes the lock for each read separately,
			// so the combined list is not a single consistent snapshot.
			foreach (var owner in _owners.Values)
			{
				var collection = Database.GetCollection<AlarmItem>(owner.CollectionName, BsonAutoId.ObjectId);
				lock (_databaseLock)
				{
					alarms.AddRange(collection.FindAll());
				}
			}
			return alarms;
		}

		public void Add(AlarmItem alarm)
		{
			// When storage is disabled this returns before the null check, so a null alarm is
			// silently accepted in that mode.
			if (CommonSettings.MessagesStorageIsDisabled)
			{
				return;
			}

			if (alarm == null)
			{
				throw new ArgumentNullException(nameof(alarm));
			}
			// Alarms for owners that were never registered are dropped without error.
			if (!HasOwner(alarm))
			{
				return;
			}
			// The write is deferred to the processor through the Insert callback, but LastAlarm is
			// updated here straight away. It changes even if Insert later skips the alarm as a
			// duplicate, and even when there is no processor.
			_processor?.Add(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Insert));
			SetLastMessage(alarm);
		}

		private void SetLastMessage(AlarmItem message)
		{
			if (message == null)
			{
				return;
			}
			if (LastAlarm == null)
			{
				LastAlarm = message;
				return;
			}
			// Only a strictly later trip time replaces the current alarm, so on equal TripTicks
			// the earlier arrival stays.
			if (LastAlarm.TripTicks < message.TripTicks)
			{
				LastAlarm = message;
			}
		}

		public IEnumerable<AlarmItem> Get(string itemFullName)
		{
			var messages = new List<AlarmItem>();
			if (Database == null)
			{
				return messages;
			}
			if (!HasOwner(itemFullName))
			{
				return messages;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId);
			lock (_databaseLock)
			{
				messages.AddRange(collection.FindAll());
			}
			return messages;
		}

		public void Reset()
		{
			ClearDatabase();
		}

		public void Close()
		{
			// Closing drops every registered owner's collection before disposing, so the stored
			// alarms do not outlive the instance.
			ClearDatabase();
			Database.Dispose();
		}

		private void ClearDatabase()
		{
			// Any exception is swallowed, and owners after the failing one keep their collections.
			try
			{
				if (Database != null)
				{
					foreach (var owner in _owners.Values)
					{
						if (Database.CollectionExists(owner.CollectionName))
						{
							Database.DropCollection(owner.CollectionName);
						}
					}
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Marks as inactive every active alarm of this owner that matches both the source binding
		/// and the priority. The list is queued to the batch Update even when it is empty.
		/// </summary>
		public void Inactive(string itemFullName, string binding, AlarmPriority priority)
		{
			if (Database == null)
			{
				return;
			}
			if (!HasOwner(itemFullName))
			{
				return;
			}
			List<AlarmItem> alarms;
			lock (_databaseLock)
			{
				alarms = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId)
					.Find(_ => _.Priority == priority && _.Source == binding && _.Status == AlarmStatus.Active, 0, int.MaxValue).ToList();
			}
			foreach (var alarm in alarms)
			{
				alarm.Status = AlarmStatus.Inactive;
			}
			_processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(alarms, Update));
		}

		public void Acknowledge(string itemFullName)
		{
			if (Database == null)
			{
				return;
			}
			if (!HasOwner(itemFullName))
			{
				return;
			}
			List<AlarmItem> alarms;
			lock (_databaseLock)
			{
				// The query runs under the lock; the state changes below are made on the copies
				// read out and are persisted only when the processor calls Update.
				alarms = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId)
					.Find(_ => _.State == AlarmState.Unacknowledged, 0, int.MaxValue).ToList();
			}
			foreach (var alarm in alarms)
			{
				alarm.State = AlarmState.Acknowledged;
			}
			_processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(alarms, Update));
		}

		public void Acknowledge(string itemFullName, ObjectId alarmId)
		{
			if (Database == null)
			{
				return;
			}
			if (!HasOwner(itemFullName))
			{
				return;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId);
			var alarm = FindOne(collection, alarmId);
			if (alarm == null)
			{
				return;
			}
			alarm.State = AlarmState.Acknowledged;
			_processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
		}

		/// <summary>
		/// Each group key must be a registered ItemFullName, because the owner map is indexed
		/// directly. Ids that are not found are skipped.
		/// </summary>
		public void Acknowledge(IEnumerable<IGrouping<string, ObjectId>> alarmIds)
		{
			var alarms = new List<AlarmItem>();
			foreach (var idGroup in alarmIds)
			{
				var collection = Database.GetCollection<AlarmItem>(_owners[idGroup.Key].CollectionName, BsonAutoId.ObjectId);
				foreach (var id in idGroup)
				{
					var alarm = FindOne(collection, id);
					if (alarm == null)
					{
						continue;
					}
					alarm.State = AlarmState.Acknowledged;
					alarms.Add(alarm);
				}
			}
			// Unlike the overloads above, an empty result is not queued to the processor.
			if (alarms.Count > 0)
			{
				_processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(alarms, Update));
			}
		}   

		public void Shelve(string itemFullName, ObjectId alarmId, DateTime unshelveTime)
		{
			if (Database == null)
			{
				return;
			}
			if (!HasOwner(itemFullName))
			{
				return;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId);
			var alarm = FindOne(collection, alarmId);
			if (alarm == null)
			{
				return;
			}
			alarm.Shelve = AlarmShelve.Shelved;
			// The unshelve moment is stored as DateTime ticks alongside the Shelved flag.
			alarm.UnshelveTicks = unshelveTime.Ticks;
			_processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
		}

		public void Unshelve(string itemFullName, ObjectId alarmId)
		{
			if (Database == null)
			{
				return;
			}
			if (!HasOwner(itemFullName))
			{
				return;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[itemFullName].CollectionName, BsonAutoId.ObjectId);
			var alarm = FindOne(collection, alarmId);
			if (alarm == null)
			{
				return;
			}
			alarm.Shelve = AlarmShelve.Unshelved;
			_processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
		}
		
		/// <summary>
		/// Like Add, this returns before its null checks when storage is disabled; the state change
		/// itself is worked out later in ProcessChangeStateTo.
		/// </summary>
		public void AddChangeStateTo(AlarmCondition condition, BlankAlarmItem blankAlarm)
		{
			if (CommonSettings.MessagesStorageIsDisabled)
			{
				return;
			}

			if (blankAlarm == null)
			{
				throw new ArgumentNullException(nameof(blankAlarm));
			}
			if (blankAlarm.Alarm == null)
			{
				throw new ArgumentNullException(nameof(blankAlarm.Alarm));
			}
			if (!HasOwner(blankAlarm.Alarm.ItemFullName))
			{
				return;
			}

			_processor?.AddChangeStateTo(new Tuple<AlarmCondition, BlankAlarmItem, Action<AlarmCondition, BlankAlarmItem>>(
				condition, blankAlarm, ProcessChangeStateTo));
		}

		/// <summary>
		/// Applies a new limit condition to one owner's collection. Alarms of opposite or higher
		/// limits are deactivated, matching alarms are reactivated or inserted, and the batch
		/// Update runs before any inserts.
		/// </summary>
		private void ProcessChangeStateTo(AlarmCondition condition, BlankAlarmItem blankAlarm)
		{
			var collection = Database.GetCollection<AlarmItem>(_owners[blankAlarm.Alarm.ItemFullName].CollectionName, BsonAutoId.ObjectId);
			var allActiveForGroup =
				collection.Find(existedAlarm => existedAlarm.Status == AlarmStatus.Active, 0, int.MaxValue);
			// Includes inactive alarms that are still unacknowledged. A match found here that is
			// inactive is reactivated rather than duplicated, while an active match is left as it
			// is.
			var allActiveUnackForGroup =
				collection.Find(existedAlarm => existedAlarm.Status == AlarmStatus.Active || existedAlarm.State == AlarmState.Unacknowledged, 0, int.MaxValue);
			IEnumerable<AlarmItem> alarmsToDeactivate = new AlarmItem[] { };
			var alarmsToActivate = new List<AlarmItem>();
			var alarmsToInsert = new List<AlarmItem>();
			// HH and LL alarms are created with Critical priority, and HI and LO alarms with High
			// priority. Any other condition leaves all three lists empty, so nothing is written.
			switch (condition)
			{
				case AlarmCondition.HH:

					// HH deactivates only LO and LL, so an active HI stays active alongside it; if
					// HiEnabled, HH also makes sure that an HI alarm exists.
					alarmsToDeactivate = allActiveForGroup.Where(e =>
						e.Condition == AlarmCondition.LO || e.Condition == AlarmCondition.LL);

					if (blankAlarm.HiEnabled)
					{
						var existedHiAlarmActiveUnack = allActiveUnackForGroup.FirstOrDefault(e =>
							e.Condition == AlarmCondition.HI);
						if (existedHiAlarmActiveUnack == null)
						{
							var alarmHI = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.HI);
							alarmsToInsert.Add(alarmHI);
						}
						else if (existedHiAlarmActiveUnack.Status == AlarmStatus.Inactive)
						{
							alarmsToActivate.Add(existedHiAlarmActiveUnack);
						}
					}
					var existedHhAlarmActiveUnack = allActiveUnackForGroup.FirstOrDefault(e =>
						e.Condition == AlarmCondition.HH);
					if (existedHhAlarmActiveUnack == null)
					{
						var alarmHh = blankAlarm.GetAlarm(AlarmPriority.Critical, AlarmCondition.HH);
						alarmsToInsert.Add(alarmHh);
					}
					else if (existedHhAlarmActiveUnack.Status == AlarmStatus.Inactive)
					{
						alarmsToActivate.Add(existedHhAlarmActiveUnack);
					}
					break;

				case AlarmCondition.HI:

					// Reaching HI from HH deactivates the HH alarm but leaves HI active or creates
					// it.
					alarmsToDeactivate = allActiveForGroup.Where(e =>
						e.Condition == AlarmCondition.HH || e.Condition == AlarmCondition.LO || e.Condition == AlarmCondition.LL);

					var existedHiAlarm = allActiveUnackForGroup.FirstOrDefault(e =>
						e.Condition == AlarmCondition.HI);
					if (existedHiAlarm == null)
					{
						var alarmHi = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.HI);
						alarmsToInsert.Add(alarmHi);
					}
					else if (existedHiAlarm.Status == AlarmStatus.Inactive)
					{
						alarmsToActivate.Add(existedHiAlarm);
					}
					break;

				case AlarmCondition.LO:

					alarmsToDeactivate = allActiveForGroup.Where(e =>
						e.Condition == AlarmCondition.HH || e.Condition == AlarmCondition.HI || e.Condition == AlarmCondition.LL);
					var existedLoAlarm = allActiveUnackForGroup.FirstOrDefault(e =>
						e.Condition == AlarmCondition.LO);
					if (existedLoAlarm == null)
					{
						var alarmLo = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.LO);
						alarmsToInsert.Add(alarmLo);
					}
					else if (existedLoAlarm.Status == AlarmStatus.Inactive)
					{
						alarmsToActivate.Add(existedLoAlarm);
					}
					break;
				case AlarmCondition.LL:

					// Mirrors the HH case: LL deactivates HI and HH, keeps LO, and adds LO only
					// when LoEnabled.
					alarmsToDeactivate = allActiveForGroup.Where(e =>
						e.Condition == AlarmCondition.HI || e.Condition == AlarmCondition.HH);

					if (blankAlarm.LoEnabled)
					{
						var existedLoAlarmActiveUnack = allActiveUnackForGroup.FirstOrDefault(e =>
							e.Condition == AlarmCondition.LO);
						if (existedLoAlarmActiveUnack == null)
						{
							var alarmLo = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.LO);
							alarmsToInsert.Add(alarmLo);
						}
						else if (existedLoAlarmActiveUnack.Status == AlarmStatus.Inactive)
						{
							alarmsToActivate.Add(existedLoAlarmActiveUnack);
						}
					}
					var existedLlAlarmActiveUnack = allActiveUnackForGroup.FirstOrDefault(e =>
						e.Condition == AlarmCondition.LL);
					if (existedLlAlarmActiveUnack == null)
					{
						var alarmLl = blankAlarm.GetAlarm(AlarmPriority.Critical, AlarmCondition.LL);
						alarmsToInsert.Add(alarmLl);
					}
					else if (existedLlAlarmActiveUnack.Status == AlarmStatus.Inactive)
					{
						alarmsToActivate.Add(existedLlAlarmActiveUnack);
					}
					break;
			}

			var alarmsToUpdate = new List<AlarmItem>();

			foreach (var existedAlarm in alarmsToDeactivate)
			{
				existedAlarm.Status = AlarmStatus.Inactive;
				alarmsToUpdate.Add(existedAlarm);
			}

			foreach (var existedAlarm in alarmsToActivate)
			{
				existedAlarm.Status = AlarmStatus.Active;
				alarmsToUpdate.Add(existedAlarm);
			}

			// Deactivations and reactivations go through one batch Update, so they raise one
			// UpdateItemsEvent before the inserts raise their AddItemEvents.
			Update(alarmsToUpdate);

			foreach (var alarm in alarmsToInsert)
			{
				Insert(alarm);
			}
			// Only the last inserted alarm is offered; with no inserts, null is passed and
			// LastAlarm stays unchanged.
			SetLastMessage(alarmsToInsert.LastOrDefault());
		}

		private List<AlarmItem> ShrinkAlarms(ILiteCollection<AlarmItem> collection)
		{
			// With a depth of 3600 seconds, every alarm tripped more than an hour before now is
			// removed. The removed alarms are read first so they can be reported in
			// RemovedItemsEvent.
			var thresholdTimeTicks = DateTime.Now.AddSeconds(-CommonSettings.MessagesStorageDepthInSeconds).Ticks;
			var oldAlarms = collection.Find(_ => _.TripTicks < thresholdTimeTicks, 0, int.MaxValue).ToList();
			collection.DeleteMany(alarm => alarm.TripTicks < thresholdTimeTicks);
			return oldAlarms;
		}

		private void Insert(AlarmItem alarm)
		{
			if (Database == null)
			{
				return;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[alarm.ItemFullName].CollectionName, BsonAutoId.ObjectId);
			// An alarm with the same TripTicks and Priority as a stored one counts as a duplicate;
			// it is skipped and raises no events.
			var existedAlarm = collection.Exists(_ => _.TripTicks == alarm.TripTicks && _.Priority == alarm.Priority);
			if (existedAlarm)
			{
				return;
			}
			lock (_databaseLock)
			{
				collection.Insert(alarm);
			}
			// After the insert, old alarms are trimmed and the group state is rebuilt from what
			// remains. Removals are reported before the add so that listeners see the trimmed set
			// first.
			var removed = ShrinkAlarms(collection);
			var groupState = EvaluateGroupState(alarm.ItemFullName, collection.FindAll());
			var removedArgs = new AlarmItemsEventArgs(removed, groupState);
			if (!removedArgs.IsEmpty)
			{
				OnRemovedItemsEvent(removedArgs);
			}
			OnAddItemEvent(new AlarmItemEventArgs(alarm, groupState));
		}

		private void Update(AlarmItem alarm)
		{
			if (Database == null)
			{
				return;
			}
			var collection = Database.GetCollection<AlarmItem>(_owners[alarm.ItemFullName].CollectionName, BsonAutoId.ObjectId);
			var existedAlarm = collection.FindOne(existedAlarm => existedAlarm.Id == alarm.Id);
			if (existedAlarm == null)
			{
				return;
			}
			// The stored document receives the incoming fields, and that stored instance is what
			// gets written and reported.
			existedAlarm.CopyFrom(alarm);
			var removed = ShrinkAlarms(collection);
			collection.Update(existedAlarm);
			var groupState = EvaluateGroupState(alarm.ItemFullName, collection.FindAll());
			var removedArgs = new AlarmItemsEventArgs(removed, groupState);
			if (!removedArgs.IsEmpty)
			{
				OnRemovedItemsEvent(removedArgs);
			}
			OnUpdateItemEvent(new AlarmItemEventArgs(existedAlarm, groupState));
		}

		private void Update(List<AlarmItem> alarms)
		{
			if (Database == null)
			{
				return;
			}
			var collections = new Dictionary<string, ILiteCollection<AlarmItem>>();
			var editAlarms = new List<AlarmItem>();
			foreach (var alarm in alarms)
			{
				// Collections are cached per ItemFullName, so a batch that spans several owners
				// opens each collection once.
				if (!collections.TryGetValue(alarm.ItemFullName, out var collection))
				{
					collection = Database.GetCollection<AlarmItem>(_owners[alarm.ItemFullName].CollectionName, BsonAutoId.ObjectId);
					collections.Add(alarm.ItemFullName, collection);
				}
				// Only alarms that LiteDB reports as updated are carried into events; missing
				// documents are dropped silently.
				if (collection.Update(alarm))
				{
					editAlarms.Add(alarm);
				}
			}
			if (editAlarms.Count > 0)
			{
				var localAlarmsForItemFullName = new Dictionary<string, IEnumerable<AlarmItem>>();
				var removedGroup = new AlarmItemsEventArgs();
				// Trimming and group-state refresh run once per touched owner. This also fills
				// _groupStatesDictionary for every key that the loop below looks up.
				foreach (var itemFullName in collections.Keys)
				{
					var collection = collections[itemFullName];
					var removed = ShrinkAlarms(collection);

					if (!localAlarmsForItemFullName.TryGetValue(itemFullName, out var localAlarms))
					{
						localAlarms = collection.FindAll();
						localAlarmsForItemFullName.Add(itemFullName, localAlarms);
					}
					var groupState = EvaluateGroupState(itemFullName, localAlarms);
					// An owner contributes to the removal event only when trimming actually
					// removed something.
					if (removed.Count > 0)
					{
						removedGroup.Add(removed, groupState);
					}
				}
				if (!removedGroup.IsEmpty)
				{
					OnRemovedItemsEvent(removedGroup);
				}

				var argsGroup = new AlarmItemsEventArgs();
				foreach (var alarm in editAlarms)
				{
					if (_groupStatesDictionary.ContainsKey(alarm.ItemFullName))
					{
						argsGroup.Add(new AlarmItemEventArgs(alarm, _groupStatesDictionary[alarm.ItemFullName]));
					}					
				}
				if (!argsGroup.IsEmpty)
				{
					OnUpdateItemsEvent(argsGroup);
				}
			}
		}

		private GroupIndicatorState EvaluateGroupState(string itemFullName,
			IEnumerable<AlarmItem> alarms)
		{
			// Always replaces the stored state for the owner with one built from the given alarms.
			var state = new GroupIndicatorState(itemFullName, alarms);
			if (_groupStatesDictionary.ContainsKey(itemFullName))
			{
				_groupStatesDictionary[itemFullName] = state;
			}
			else
			{
				_groupStatesDictionary.Add(itemFullName, state);
			}
			return state;
		}

		private void OnAddItemEvent(AlarmItemEventArgs args)
		{
			AddItemEvent?.Invoke(this, args);
		}

		private void OnUpdateItemEvent(AlarmItemEventArgs args)
		{
			UpdateItemEvent?.Invoke(this, args);
		}

		private void OnUpdateItemsEvent(AlarmItemsEventArgs args)
		{
			UpdateItemsEvent?.Invoke(this, args);
		}

		private void OnRemovedItemsEvent(AlarmItemsEventArgs args)
		{
			RemovedItemsEvent?.Invoke(this, args);
		}

		private void Storage_RemovedItemsEvent(object sender, AlarmItemsEventArgs e)
		{
			OnRemovedItemsEvent(e);
		}

		private void Storage_UpdateItemsEvent(object sender, AlarmItemsEventArgs e)
		{
			OnUpdateItemsEvent(e);
		}

		private void Storage_UpdateItemEvent(object sender, AlarmItemEventArgs e)
		{
			OnUpdateItemEvent(e);
		}

		private void Storage_AddItemEvent(object sender, AlarmItemEventArgs e)
		{
			OnAddItemEvent(e);
		}

		private AlarmItem FindOne(ILiteCollection<AlarmItem> collection, ObjectId alarmId)
		{
			// Single-document lookups share the lock with inserts, as the concurrency note at the
			// lock field requires.
			lock (_databaseLock)
			{
				return collection.FindOne(existedAlarm => existedAlarm.Id == alarmId);
			}
		}

		private bool HasOwner(AlarmOwner owner)
		{
			return _owners.ContainsKey(owner.ItemFullName);
		}

		private bool HasOwner(AlarmItem alarm)
		{
			return _owners.ContainsKey(alarm.ItemFullName);
		}

		private bool HasOwner(string itemFullName)
		{
			return _owners.ContainsKey(itemFullName);
		}
	}
}
