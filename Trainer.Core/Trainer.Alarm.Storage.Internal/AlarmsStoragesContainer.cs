/*
 * Spreads alarm owners over several MessagesLocalDatabase instances that share one
 * AlarmsProcessor, and sends each per-item call to the database holding that owner through an
 * index keyed by item full name. AddStorage puts an owner into the first database whose
 * CanAddCollection accepts its collection name, or else creates a new numbered database and
 * subscribes to its events. Connect starts the shared processor, while Reset and Close act on the
 * processor and then on every database. Per-item calls for an item whose owner was never added do
 * nothing, and Get returns an empty list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using Trainer.Alarm.Storage.Interfaces;
using Trainer.Settings.Common;

namespace Trainer.Alarm.Storage.Internal
{
	public sealed class AlarmsStoragesContainer : IMessagesStorage
	{
		private AlarmsProcessor _processor;
		/// <summary>
		/// Keyed by each database's OrderNumber, which AddStorage assigns as one more than the
		/// highest existing key.
		/// </summary>
		private ConcurrentDictionary<int, MessagesLocalDatabase> _storages;
		/// <summary>
		/// Several owners can map to the same database; TryAdd keeps the first mapping if an
		/// ItemFullName repeats.
		/// </summary>
		private ConcurrentDictionary<string, MessagesLocalDatabase> _storagesOwnerIndex;

		/// <summary>
		/// Collects each database's LastAlarm and returns the one with the largest TripTicks, or
		/// null when no database exists yet.
		/// </summary>
		public AlarmItem LastAlarm
		{
			get
			{
				var alarms = new List<AlarmItem>();
				foreach (var storage in _storages.Values)
				{
					alarms.Add(storage.LastAlarm);
				}
				
				return alarms.OrderByDescending(e => e.TripTicks).FirstOrDefault();
			}
		}

		public event EventHandler<AlarmItemEventArgs> AddItemEvent;
		public event EventHandler<AlarmItemsEventArgs> AddItemsEvent;
		public event EventHandler<AlarmItemEventArgs> UpdateItemEvent;
		public event EventHandler<AlarmItemsEventArgs> UpdateItemsEvent;
		public event EventHandler<AlarmItemsEventArgs> RemovedItemsEvent;

		public AlarmsStoragesContainer()
		{
			_processor = new AlarmsProcessor();
			_storages = new ConcurrentDictionary<int, MessagesLocalDatabase>();
			_storagesOwnerIndex = new ConcurrentDictionary<string, MessagesLocalDatabase>();
		}

		public void AddStorage(AlarmOwner owner)
		{
			// An existing database that still accepts the collection is reused, so a new one is
			// created only when none can take it.
			foreach (var storage in _storages.Values)
			{
				if (storage.CanAddCollection(owner.CollectionName))
				{
					storage.AddCollection(owner);
					_storagesOwnerIndex.TryAdd(owner.ItemFullName, storage);
					return;
				}
			}

			// With keys {1, 2} the next key is 3; with no databases it is 1.
			var nextKey = (_storages.Any() ? _storages.Keys.Max() : 0) + 1;

			var newStorage = new MessagesLocalDatabase(nextKey, _processor);
			newStorage.AddCollection(owner);
			
			_storagesOwnerIndex.TryAdd(owner.ItemFullName, newStorage);
			_storages.TryAdd(newStorage.OrderNumber, newStorage);

			// Events are wired only here, once per new database, so reusing a database in the loop
			// above never subscribes twice.
			newStorage.AddItemEvent			+= Storage_AddItemEvent;
			newStorage.UpdateItemEvent		+= Storage_UpdateItemEvent;
			newStorage.UpdateItemsEvent		+= Storage_UpdateItemsEvent;
			newStorage.RemovedItemsEvent	+= Storage_RemovedItemsEvent;
		}

		public void Connect()
		{
			_processor.StartProcessing();
		}

		public IEnumerable<AlarmItem> Get()
		{
			var result = new List<AlarmItem>();
			foreach (var storage in _storages.Values)
			{
				result.AddRange(storage.Get());
			}
			
			return result;
		}

		public void Add(AlarmItem alarm)
		{
			// The disabled check comes before the null check, so a null alarm is quietly ignored
			// while storage is disabled.
			if (CommonSettings.MessagesStorageIsDisabled)
			{
				return;
			}

			if (alarm == null)
			{
				throw new ArgumentNullException(nameof(alarm));
			}

			if (_storagesOwnerIndex.TryGetValue(alarm.ItemFullName, out var storage))
			{
				storage.Add(alarm);
			}
		}

		public IEnumerable<AlarmItem> Get(string itemFullName)
		{
			IEnumerable<AlarmItem> result = new List<AlarmItem>();
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				result = storage.Get(itemFullName);
			}
			return result;
		}

		public void Reset()
		{
			_processor.Reset();
			foreach (var storage in _storages.Values)
			{
				storage.Reset();
			}
			// Processing is restarted after every database has been reset, so callers need not
			// call Connect again.
			_processor.StartProcessing();
		}

		public void Close()
		{
			// The shared processor is closed before the databases it serves.
			_processor.Close();
			foreach (var storage in _storages.Values)
			{
				storage.Close();
			}
		}

		public void Inactive(string itemFullName, string binding, AlarmPriority priority)
		{
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				storage.Inactive(itemFullName, binding, priority);
			}
		}

		public void Acknowledge(string itemFullName)
		{
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				storage.Acknowledge(itemFullName);
			}
		}

		public void Acknowledge(string itemFullName, ObjectId alarmId)
		{
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				storage.Acknowledge(itemFullName, alarmId);
			}
		}

		/// <summary>
		/// Groups the id groups by owning database so each database gets a single Acknowledge call
		/// carrying all its groups; keys with no registered owner are dropped.
		/// </summary>
		public void Acknowledge(ILookup<string, ObjectId> alarmIds)
		{
			var alarmsByStorages = new Dictionary<MessagesLocalDatabase, List<IGrouping<string, ObjectId>>>();
			foreach (var idGroup in alarmIds)
			{
				if (_storagesOwnerIndex.TryGetValue(idGroup.Key, out var storage))
				{
					if (!alarmsByStorages.ContainsKey(storage))
					{
						alarmsByStorages.Add(storage, new List<IGrouping<string, ObjectId>>());
					}
					alarmsByStorages[storage].Add(idGroup);
				}
			}

			foreach (var storage in alarmsByStorages.Keys)
			{
				storage.Acknowledge(alarmsByStorages[storage]);
			}
		}

		public void Shelve(string itemFullName, ObjectId alarmId, DateTime unshelveTime)
		{
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				storage.Shelve(itemFullName, alarmId, unshelveTime);
			}
		}

		public void Unshelve(string itemFullName, ObjectId alarmId)
		{
			if (_storagesOwnerIndex.TryGetValue(itemFullName, out var storage))
			{
				storage.Unshelve(itemFullName, alarmId);
			}
		}

		public void AddChangeStateTo(AlarmCondition condition, BlankAlarmItem blankAlarm)
		{
			if (_storagesOwnerIndex.TryGetValue(blankAlarm.Alarm.ItemFullName, out var storage))
			{
				storage.AddChangeStateTo(condition, blankAlarm);
			}
		}

		/// <summary>
		/// These On* methods re-raise database events with this container as sender, so subscribers
		/// cannot tell which database raised them.
		/// </summary>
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

		/// <summary>
		/// Each handler below forwards the database's event args unchanged to the matching On*
		/// method.
		/// </summary>
		void Storage_RemovedItemsEvent(object sender, AlarmItemsEventArgs e)
		{
			OnRemovedItemsEvent(e);
		}

		void Storage_UpdateItemsEvent(object sender, AlarmItemsEventArgs e)
		{
			OnUpdateItemsEvent(e);
		}

		void Storage_UpdateItemEvent(object sender, AlarmItemEventArgs e)
		{
			OnUpdateItemEvent(e);
		}

		void Storage_AddItemEvent(object sender, AlarmItemEventArgs e)
		{
			OnAddItemEvent(e);
		}
	}
}
