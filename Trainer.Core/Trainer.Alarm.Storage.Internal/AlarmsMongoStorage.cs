/*
 * Keeps alarm records in a MongoDB database and reports changes to them. Each owner's ItemFullName
 * names its own collection, and every query is narrowed to the current CommonSettings.Username.
 * Writes are not run inline: Add, Inactive, Acknowledge, Shelve, Unshelve and AddChangeStateTo
 * hand AlarmsProcessor the data together with the private Insert, Update or ProcessChangeStateTo
 * method that performs the write, while reads query the database directly. Connect must run first:
 * it opens the database, starts the processor and notifier, and launches a change-stream watch.
 * For each change the watch sees, it recomputes the item's group state and passes the change to
 * AlarmsNotifier, whose batch events this class raises again as its own. Only owners registered
 * through AddStorage are accepted by the mutating methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess;
using DataAccess.MongoDb;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Trainer.Alarm.GroupState;
using Trainer.Alarm.Storage.Interfaces;
using Trainer.Settings.Common;

namespace Trainer.Alarm.Storage.Internal;

/// <summary>
/// Implements IMessagesStorage over MongoDB. The owner registry and group-state dictionary are
/// plain dictionaries, read by caller threads, the processor and the watch loop.
/// </summary>
public sealed class AlarmsMongoStorage : IMessagesStorage
{
   /// <summary>
   /// Assigned by Connect and null until then; Get, Insert, Update and ProcessChangeStateTo return
   /// empty or do nothing while _mongoDatabase is null.
   /// </summary>
   private MongoClient _mongoClient;
   private IMongoDatabase _mongoDatabase;
   /// <summary>
   /// Registered owners keyed by ItemFullName, which is also the collection name their alarms are
   /// stored under.
   /// </summary>
   private Dictionary<string, AlarmOwner> _owners;
   /// <summary>
   /// Latest group indicator per ItemFullName, replaced each time the watch sees a change for that
   /// item and read by the notifier through GetGroupState.
   /// </summary>
   private readonly Dictionary<string, GroupIndicatorState> _groupStatesDictionary;
   private AlarmsProcessor _processor;
   private AlarmsNotifier _notifier;
   /// <summary>
   /// A new source is created on each Connect; Reset and Close cancel it to end the running watch.
   /// </summary>
   private CancellationTokenSource _watchCancellationTokenSource;

   /// <summary>
   /// Alarm with the greatest TripTicks among those passed to Add or inserted by
   /// ProcessChangeStateTo.
   /// </summary>
   public AlarmItem LastAlarm { get; set; }

   public event EventHandler<AlarmItemEventArgs> AddItemEvent;
   public event EventHandler<AlarmItemsEventArgs> AddItemsEvent;
   public event EventHandler<AlarmItemEventArgs> UpdateItemEvent;
   public event EventHandler<AlarmItemsEventArgs> UpdateItemsEvent;
   public event EventHandler<AlarmItemsEventArgs> RemovedItemsEvent;

   /// <summary>
   /// Wires the notifier before any connection exists, so its events already reach subscribers once
   /// Connect starts it.
   /// </summary>
   public AlarmsMongoStorage()
   {
      _owners = new Dictionary<string, AlarmOwner>();
      _groupStatesDictionary = new Dictionary<string, GroupIndicatorState>();
      _processor = new AlarmsProcessor();
      // Gives the notifier a way to look up the group state computed by the watch for an item.
      _notifier = new AlarmsNotifier
      {
         GetGroupState = GetGroupState
      };
      // Only the notifier's batch events are forwarded; each is raised again with this storage as
      // sender.
      _notifier.AddItemsEvent += Notify_AddItemsEvent;
      _notifier.UpdateItemsEvent += Notify_UpdateItemsEvent;
      _notifier.RemovedItemsEvent += Notify_RemovedItemsEvent;
   }

   /// <summary>
   /// Watches every collection in the database. Because it is async void, the caller cannot await
   /// it; an exception from opening or reading the stream ends watching with a console message. If
   /// the stream ends normally and no cancellation was requested, it starts again from the stream's
   /// resume token, so changes after the last one seen are still delivered.
   /// </summary>
   async void WatchOperationsAsync(ChangeStreamOptions changeStreamOptions, CancellationToken cancellationToken)
   {
      // Only update, insert and delete events are passed on; drops, renames and other events never
      // reach the loop.
      var pipeline = new EmptyPipelineDefinition<ChangeStreamDocument<BsonDocument>>()
       .Match(stream => stream.OperationType == ChangeStreamOperationType.Update
          || stream.OperationType == ChangeStreamOperationType.Insert
          || stream.OperationType == ChangeStreamOperationType.Delete);

      // Holds the resume token read after the stream ends, so a restart continues from that point.
      BsonDocument resumeAfterDocument = null;
      try
      {
         using (var stream = await _mongoDatabase.WatchAsync(pipeline, changeStreamOptions, cancellationToken))
         {
            // Blocks the current thread-pool thread while it waits for the next change;
            // cancellation of the token ends the enumeration.
            foreach (var changeStreamDocument in stream.ToEnumerable(cancellationToken))
            {
               // A change that fails to deserialize or process is skipped, and the loop goes on to
               // the next one.
               try
               {
                  // If document was inserted or updated
                  if (changeStreamDocument.FullDocument != null)
                  {
                     // With UpdateLookup, inserts and updates carry the current document; for
                     // deletes FullDocument is null.
                     var document = BsonSerializer.Deserialize<AlarmItem>(changeStreamDocument.FullDocument);
                     // Changes belonging to other users are ignored.
                     if (document != null && document.Username == CommonSettings.Username)
                     {
                        // The group state is recomputed before the notifier call, so GetGroupState
                        // already reflects this change when the notifier uses it.
                        EvaluateGroupState(document.ItemFullName);

                        ProcessOperation(changeStreamDocument.OperationType, document);
                     }
                  }
                  // Otherwise the document is taken from its state before the change
                  else if (changeStreamDocument.FullDocumentBeforeChange != null)
                  {
                     // A delete only carries a before-image when pre-images are available for the
                     // collection (WhenAvailable); without one, both documents are null and the
                     // delete is not reported.
                     var document = BsonSerializer.Deserialize<AlarmItem>(changeStreamDocument.FullDocumentBeforeChange);
                     if (document != null && document.Username == CommonSettings.Username)
                     {
                        EvaluateGroupState(document.ItemFullName);

                        ProcessOperation(changeStreamDocument.OperationType, document);
                     }
                  }
               }
               catch (Exception)
               {
                  // ignore
               }
            }

            // Read after the enumeration ends, then used as ResumeAfter for the next watch.
            resumeAfterDocument = stream.GetResumeToken();
         }
      }
      catch (Exception exception)
      {
         // Watching stops: the database is unreachable or Reset/Close cancelled the watch
         Console.WriteLine($@"{nameof(AlarmsMongoStorage)} watch exception: {exception.Message}");
         return;
      }

      // A restart only happens when the stream ended without cancellation, so Reset and Close stop
      // the loop.
      if (!cancellationToken.IsCancellationRequested)
      {
         // Mutates the options object created by Connect, so the next watch resumes after the last
         // change seen.
         changeStreamOptions.ResumeAfter = resumeAfterDocument;

         WatchOperationsAsync(changeStreamOptions, cancellationToken);
      }
   }

   /// <summary>
   /// Routes a change to the matching notifier method; any other operation type is dropped.
   /// </summary>
   void ProcessOperation(ChangeStreamOperationType operationType, AlarmItem document)
   {
      switch (operationType)
      {
         case ChangeStreamOperationType.Insert:
            _notifier.Inserted(document);
            break;
         case ChangeStreamOperationType.Update:
            _notifier.Updated(document);
            break;
         case ChangeStreamOperationType.Delete:
            _notifier.Removed(document);
            break;
      }
   }

   /// <summary>
   /// Registers an owner by ItemFullName; registering the same name twice keeps the first owner.
   /// </summary>
   public void AddStorage(AlarmOwner owner)
   {
      if (!HasOwner(owner))
      {
         _owners.Add(owner.ItemFullName, owner);
      }
   }

   /// <summary>
   /// Assigns the client and database before starting the watch, because the watch and every query
   /// rely on _mongoDatabase.
   /// </summary>
   public void Connect()
   {
      _mongoClient = new MongoClient(CommonSettings.MessagesDbConnection.Address);
      _mongoDatabase = _mongoClient.GetDatabase(CommonSettings.MessagesDbConnection.DatabaseName);

      _processor.StartProcessing();
      _notifier.Start();

      // Requests the document after an update and, where available, before a delete, so the watch
      // can deserialize the affected alarm in both cases.
      ChangeStreamOptions changeStreamOptions = new ChangeStreamOptions
      {
         FullDocumentBeforeChange = ChangeStreamFullDocumentBeforeChangeOption.WhenAvailable,
         FullDocument = ChangeStreamFullDocumentOption.UpdateLookup
      };

      _watchCancellationTokenSource = new CancellationTokenSource();
      // Starts the watch on the thread pool, so Connect returns without waiting for the stream to
      // open.
      Task.Run(() => WatchOperationsAsync(changeStreamOptions, _watchCancellationTokenSource.Token));
   }

   /// <summary>
   /// Reads the current user's alarms from every collection in the database, registered or not;
   /// before Connect it returns an empty list.
   /// </summary>
   public IEnumerable<AlarmItem> Get()
   {
      var result = new List<AlarmItem>();

      if (_mongoDatabase == null)
      {
         return result;
      }

      using (var collectionNamesCursor = _mongoDatabase.ListCollectionNames())
      {
         // Collection names arrive in batches; each MoveNext loads the next batch into Current.
         while (collectionNamesCursor.MoveNext())
         {
            foreach (var collectionName in collectionNamesCursor.Current)
            {
               var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(collectionName);
               result.AddRange(mongoCollection.Find(message => message.Username == CommonSettings.Username).ToEnumerable());
            }
         }
      }

      return result;
   }

   /// <summary>
   /// When storage is disabled, the call returns before the null check, so null is accepted
   /// silently. Alarms of unregistered owners are dropped. Otherwise the insert is queued, and
   /// LastAlarm is updated at once, before the write has happened.
   /// </summary>
   public void Add(AlarmItem alarm)
   {
      if (CommonSettings.MessagesStorageIsDisabled)
      {
         return;
      }

      if (alarm == null)
      {
         throw new ArgumentNullException(nameof(alarm));
      }

      if (!HasOwner(alarm))
      {
         return;
      }

      _processor?.Add(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Insert));
      SetLastMessage(alarm);
   }

   /// <summary>
   /// Keeps the later alarm by TripTicks. For example, with LastAlarm at 100, an alarm at 150
   /// replaces it, but another alarm at 150 does not, because the comparison is strict.
   /// </summary>
   void SetLastMessage(AlarmItem message)
   {
      if (message == null)
      {
         return;
      }

      if (LastAlarm == null)
      {
         LastAlarm = message;
      }
      else if (LastAlarm.TripTicks < message.TripTicks)
      {
         LastAlarm = message;
      }
   }

   /// <summary>
   /// Reads the collection named by itemFullName for the current user without checking that the
   /// owner is registered.
   /// </summary>
   public IEnumerable<AlarmItem> Get(string itemFullName)
   {
      var result = new List<AlarmItem>();
      if (_mongoDatabase == null)
      {
         return result;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      result.AddRange(mongoCollection.Find(message => message.Username == CommonSettings.Username).ToEnumerable());
      return result;
   }

   /// <summary>
   /// Cancels the old watch first so it does not restart, resets the processor and notifier, then
   /// runs Connect again, which creates a new client and watch.
   /// </summary>
   public void Reset()
   {
      _watchCancellationTokenSource.Cancel();
      _processor.Reset();
      _notifier.Reset();
      Connect();
   }

   /// <summary>
   /// Stops the watch, processor and notifier; the database reference stays assigned.
   /// </summary>
   public void Close()
   {
      _watchCancellationTokenSource.Cancel();
      _processor.Close();
      _notifier.Close();
   }

   /// <summary>
   /// Uses _mongoDatabase directly, so Connect must come first. Matches active alarms of the given
   /// priority and source, marks them Inactive in memory, and queues one batch write; an empty list
   /// is queued too when nothing matches.
   /// </summary>
   public void Inactive(string itemFullName, string binding, AlarmPriority priority)
   {
      if (!HasOwner(itemFullName))
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var activeAlarms = mongoCollection.Find(message => message.Priority == priority && message.Source == binding && message.Status == AlarmStatus.Active && message.Username == CommonSettings.Username).ToEnumerable().ToList();
      foreach (var message in activeAlarms)
      {
         message.Status = AlarmStatus.Inactive;
      }

      _processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(activeAlarms, Update));
   }

   /// <summary>
   /// Marks every unacknowledged alarm of the item for the current user as Acknowledged and queues
   /// them as one batch write.
   /// </summary>
   public void Acknowledge(string itemFullName)
   {
      if (!HasOwner(itemFullName))
      {
         return;
      }
      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var unacknowledgedAlarms = mongoCollection.Find(message => message.State == AlarmState.Unacknowledged && message.Username == CommonSettings.Username).ToEnumerable().ToList();
      foreach (var message in unacknowledgedAlarms)
      {
         message.State = AlarmState.Acknowledged;
      }
      _processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(unacknowledgedAlarms, Update));
   }

   /// <summary>
   /// Finds the alarm by Id, then checks the user on the client; if the alarm is missing or belongs
   /// to another user, nothing is queued.
   /// </summary>
   public void Acknowledge(string itemFullName, ObjectId alarmId)
   {
      if (!HasOwner(itemFullName))
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var alarm = mongoCollection.Find(existedAlarm => existedAlarm.Id == alarmId).ToEnumerable().FirstOrDefault(x => x.Username == CommonSettings.Username);
      if (alarm != null)
      {
         alarm.State = AlarmState.Acknowledged;
         _processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
      }
   }

   /// <summary>
   /// The lookup groups alarm Ids by ItemFullName. Groups for unregistered owners are skipped, each
   /// Id costs one query, and a single batch write is queued only if at least one alarm was found.
   /// </summary>
   public void Acknowledge(ILookup<string, ObjectId> alarmIds)
   {
      var alarms = new List<AlarmItem>();

      foreach (var idGroup in alarmIds)
      {
         if (!HasOwner(idGroup.Key))
         {
            continue;
         }

         var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(idGroup.Key);
         foreach (var alarmId in idGroup)
         {
            var alarm = mongoCollection.Find(existedAlarm => existedAlarm.Id == alarmId).ToEnumerable().FirstOrDefault(x => x.Username == CommonSettings.Username);
            if (alarm != null)
            {
               alarm.State = AlarmState.Acknowledged;
               alarms.Add(alarm);
            }
         }
      }

      if (alarms.Count > 0)
      {
         _processor?.UpdateGroup(new Tuple<List<AlarmItem>, Action<List<AlarmItem>>>(alarms, Update));
      }
   }

   /// <summary>
   /// Stores the shelve flag and the unshelve time as ticks; nothing here unshelves the alarm when
   /// that time arrives.
   /// </summary>
   public void Shelve(string itemFullName, ObjectId alarmId, DateTime unshelveTime)
   {
      if (!HasOwner(itemFullName))
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var alarm = mongoCollection.Find(existedAlarm => existedAlarm.Id == alarmId).ToEnumerable().FirstOrDefault(x => x.Username == CommonSettings.Username);
      if (alarm != null)
      {
         alarm.Shelve = AlarmShelve.Shelved;
         alarm.UnshelveTicks = unshelveTime.Ticks;
         _processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
      }
   }


   /// <summary>
   /// Clears the shelve flag but leaves UnshelveTicks as it was.
   /// </summary>
   public void Unshelve(string itemFullName, ObjectId alarmId)
   {
      if (!HasOwner(itemFullName))
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var alarm = mongoCollection.Find(existedAlarm => existedAlarm.Id == alarmId).ToEnumerable().FirstOrDefault(x => x.Username == CommonSettings.Username);
      if (alarm != null)
      {
         alarm.Shelve = AlarmShelve.Unshelved;
         _processor?.Update(new Tuple<AlarmItem, Action<AlarmItem>>(alarm, Update));
      }
   }

   /// <summary>
   /// Validates the request and queues ProcessChangeStateTo. The disabled-storage check comes
   /// first, so null arguments are accepted silently when storage is disabled.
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
         // nameof(blankAlarm.Alarm) yields just "Alarm" as the parameter name.
         throw new ArgumentNullException(nameof(blankAlarm.Alarm));
      }

      if (!HasOwner(blankAlarm.Alarm))
      {
         return;
      }

      _processor?.AddChangeStateTo(new Tuple<AlarmCondition, BlankAlarmItem, Action<AlarmCondition, BlankAlarmItem>>(condition, blankAlarm, ProcessChangeStateTo));
   }

   /// <summary>
   /// Reconciles stored alarms with a new limit condition. Active alarms on the opposite side are
   /// set Inactive. For the required conditions, an existing record that is inactive is
   /// reactivated, an existing active record is left as it is, and a missing record is inserted.
   /// The HI/LO lookups use records that are active or still unacknowledged, so an inactive record
   /// awaiting acknowledgement is reused instead of duplicated.
   /// </summary>
   void ProcessChangeStateTo(AlarmCondition condition, BlankAlarmItem blankAlarm)
   {
      if (_mongoDatabase == null)
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(blankAlarm.Alarm.ItemFullName);
      var alarms = mongoCollection.Find(message => message.Status == AlarmStatus.Active && message.Username == CommonSettings.Username).ToEnumerable();
      var alarmsWithWrongCheck = mongoCollection.Find(message => (message.Status == AlarmStatus.Active || message.State == AlarmState.Unacknowledged) && message.Username == CommonSettings.Username).ToEnumerable();

      IEnumerable<AlarmItem> alarmToReset = new AlarmItem[] { };
      var alarmToSetActual = new List<AlarmItem>();
      var alarmsToInsert = new List<AlarmItem>();
      AlarmItem alarm = null;

      // For example, moving to HH with HiEnabled, an inactive unacknowledged HI record and no HH
      // record: active LO/LL alarms go inactive, HI is set Active, and a Critical HH alarm is
      // inserted. A condition outside these four changes nothing.
      switch (condition)
      {
         case AlarmCondition.HH:
            alarmToReset = alarms.Where(e => e.Condition == AlarmCondition.LO || e.Condition == AlarmCondition.LL);
            if (blankAlarm.HiEnabled)
            {
               alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.HI);
               if (alarm == null)
               {
                  var hi = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.HI);
                  alarmsToInsert.Add(hi);
               }
               else if (alarm.Status == AlarmStatus.Inactive)
               {
                  alarmToSetActual.Add(alarm);
               }
            }
            alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.HH);
            if (alarm == null)
            {
               var hh = blankAlarm.GetAlarm(AlarmPriority.Critical, AlarmCondition.HH);
               alarmsToInsert.Add(hh);
            }
            else if (alarm.Status == AlarmStatus.Inactive)
            {
               alarmToSetActual.Add(alarm);
            }
            break;
         case AlarmCondition.HI:
            // Moving to HI also resets HH, whereas moving to HH leaves an active HI in place.
            alarmToReset = alarms.Where(e => e.Condition == AlarmCondition.HH || e.Condition == AlarmCondition.LO || e.Condition == AlarmCondition.LL);
            alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.HI);
            if (alarm == null)
            {
               var hi = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.HI);
               alarmsToInsert.Add(hi);
            }
            else if (alarm.Status == AlarmStatus.Inactive)
            {
               alarmToSetActual.Add(alarm);
            }
            break;
         case AlarmCondition.LO:
            alarmToReset = alarms.Where(e => e.Condition == AlarmCondition.HH || e.Condition == AlarmCondition.HI || e.Condition == AlarmCondition.LL);
            alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.LO);
            if (alarm == null)
            {
               var lo = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.LO);
               alarmsToInsert.Add(lo);
            }
            else if (alarm.Status == AlarmStatus.Inactive)
            {
               alarmToSetActual.Add(alarm);
            }
            break;
         case AlarmCondition.LL:
            // Moving to LL resets only the high side, so an active LO stays active.
            alarmToReset = alarms.Where(e => e.Condition == AlarmCondition.HI || e.Condition == AlarmCondition.HH);

            if (blankAlarm.LoEnabled)
            {
               alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.LO);
               if (alarm == null)
               {
                  var lo = blankAlarm.GetAlarm(AlarmPriority.High, AlarmCondition.LO);
                  alarmsToInsert.Add(lo);
               }
               else if (alarm.Status == AlarmStatus.Inactive)
               {
                  alarmToSetActual.Add(alarm);
               }
            }

            alarm = alarmsWithWrongCheck.FirstOrDefault(e => e.Condition == AlarmCondition.LL);
            if (alarm == null)
            {
               var ll = blankAlarm.GetAlarm(AlarmPriority.Critical, AlarmCondition.LL);
               alarmsToInsert.Add(ll);
            }
            else if (alarm.Status == AlarmStatus.Inactive)
            {
               alarmToSetActual.Add(alarm);
            }
            break;
      }

      // Resets and reactivations are collected into one list and written synchronously, since this
      // method already runs as the processor's callback.
      var alarmsToUpdate = new List<AlarmItem>();
      foreach (var item in alarmToReset)
      {
         item.Status = AlarmStatus.Inactive;
         alarmsToUpdate.Add(item);
      }

      foreach (var item in alarmToSetActual)
      {
         item.Status = AlarmStatus.Active;
         alarmsToUpdate.Add(item);
      }

      Update(alarmsToUpdate);

      // Inserts run after the updates; each one skips duplicates and trims old records.
      foreach (var item in alarmsToInsert)
      {
         Insert(item);
      }

      // The last inserted alarm is the most severe one added, HH or LL when present; when nothing
      // was inserted, null is passed and SetLastMessage ignores it.
      SetLastMessage(alarmsToInsert.LastOrDefault());
   }

   /// <summary>
   /// Deletes the current user's alarms whose TripTicks are older than the storage depth. For
   /// example, with a depth of 3600 at 12:00 local time, alarms that tripped before 11:00 are
   /// removed. This relies on TripTicks being measured in local time.
   /// </summary>
   void ShrinkAlarms(IMongoCollection<AlarmItem> collection)
   {
      var thresholdTime = DateTime.Now;
      thresholdTime = thresholdTime.AddSeconds(-CommonSettings.MessagesStorageDepthInSeconds);
      var thresholdTimeTicks = thresholdTime.Ticks;

      collection.DeleteMany(message => message.TripTicks < thresholdTimeTicks && message.Username == CommonSettings.Username);
   }

   /// <summary>
   /// An alarm counts as already present when the current user has a record with the same TripTicks
   /// and Priority; in that case nothing is inserted and no trimming happens.
   /// </summary>
   void Insert(AlarmItem alarm)
   {
      if (_mongoDatabase == null)
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(alarm.ItemFullName);
      var existedMessage = mongoCollection.AsQueryable().Any(message => message.TripTicks == alarm.TripTicks && message.Priority == alarm.Priority && message.Username == CommonSettings.Username);
      if (!existedMessage)
      {
         mongoCollection.InsertOne(alarm);
         ShrinkAlarms(mongoCollection);
      }
   }

   /// <summary>
   /// Writes only State, Status, Shelve and UnshelveTicks, matched by Id; the record is trimmed
   /// only after an acknowledged write.
   /// </summary>
   void Update(AlarmItem alarm)
   {
      if (_mongoDatabase == null)
      {
         return;
      }

      var mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(alarm.ItemFullName);
      var filter = Builders<AlarmItem>.Filter.Eq(existAlarm => existAlarm.Id, alarm.Id);
      var update = Builders<AlarmItem>.Update.Set(existAlarm => existAlarm.State, alarm.State).Set(existAlarm => existAlarm.Status, alarm.Status).Set(existAlarm => existAlarm.Shelve, alarm.Shelve).Set(existAlarm => existAlarm.UnshelveTicks, alarm.UnshelveTicks);

      var updateResult = mongoCollection.UpdateOne(filter, update);
      if (updateResult.IsAcknowledged)
      {
         ShrinkAlarms(mongoCollection);
      }
   }

   /// <summary>
   /// Caches one collection per ItemFullName, sends one UpdateOne per alarm, then trims each
   /// touched collection once. An empty list does nothing.
   /// </summary>
   void Update(List<AlarmItem> alarms)
   {
      if (_mongoDatabase == null)
      {
         return;
      }

      var mongoCollections = new Dictionary<string, IMongoCollection<AlarmItem>>();
      foreach (var alarm in alarms)
      {
         if (!mongoCollections.TryGetValue(alarm.ItemFullName, out var mongoCollection))
         {
            mongoCollection = _mongoDatabase.GetCollection<AlarmItem>(alarm.ItemFullName);
            mongoCollections.Add(alarm.ItemFullName, mongoCollection);
         }

         var filter = Builders<AlarmItem>.Filter.Eq(existAlarm => existAlarm.Id, alarm.Id);
         var update = Builders<AlarmItem>.Update.Set(existAlarm => existAlarm.State, alarm.State).Set(existAlarm => existAlarm.Status, alarm.Status).Set(existAlarm => existAlarm.Shelve, alarm.Shelve).Set(existAlarm => existAlarm.UnshelveTicks, alarm.UnshelveTicks);

         mongoCollection.UpdateOne(filter, update);
      }

      foreach (var mongoCollection in mongoCollections.Values)
      {
         ShrinkAlarms(mongoCollection);
      }
   }

   /// <summary>
   /// Returns null until the watch has seen a change for the item.
   /// </summary>
   GroupIndicatorState GetGroupState(string itemFullName)
   {
      if (_groupStatesDictionary.ContainsKey(itemFullName))
      {
         return _groupStatesDictionary[itemFullName];
      }

      return null;
   }

   /// <summary>
   /// Counts only active, unshelved alarms of the current user toward the indicator.
   /// </summary>
   void EvaluateGroupState(string itemFullName)
   {
      var collection = _mongoDatabase.GetCollection<AlarmItem>(itemFullName);
      var alarms = collection.Find(message => message.Status == AlarmStatus.Active && message.Shelve == AlarmShelve.Unshelved && message.Username == CommonSettings.Username).ToEnumerable();
      EvaluateGroupState(itemFullName, alarms);
   }

   /// <summary>
   /// Adds or replaces the entry, so the latest evaluation always wins.
   /// </summary>
   GroupIndicatorState EvaluateGroupState(string itemFullName, IEnumerable<AlarmItem> alarms)
   {
      var state = new GroupIndicatorState(itemFullName, alarms);

      if (!_groupStatesDictionary.ContainsKey(itemFullName))
      {
         _groupStatesDictionary.Add(itemFullName, state);
      }
      else
      {
         _groupStatesDictionary[itemFullName] = state;
      }

      return state;
   }

   /// <summary>
   /// Raises the event with this storage as sender; nothing happens when there are no subscribers.
   /// </summary>
   void OnAddItemEvent(AlarmItemEventArgs args)
   {
      AddItemEvent?.Invoke(this, args);
   }

   void OnAddItemsEvent(AlarmItemsEventArgs args)
   {
      AddItemsEvent?.Invoke(this, args);
   }

   void OnUpdateItemEvent(AlarmItemEventArgs args)
   {
      UpdateItemEvent?.Invoke(this, args);
   }

   void OnUpdateItemsEvent(AlarmItemsEventArgs args)
   {
      UpdateItemsEvent?.Invoke(this, args);
   }

   void OnRemovedItemsEvent(AlarmItemsEventArgs args)
   {
      RemovedItemsEvent?.Invoke(this, args);
   }

   /// <summary>
   /// Handles the notifier's event and raises it again with this storage as sender.
   /// </summary>
   void Notify_RemovedItemsEvent(object sender, AlarmItemsEventArgs e)
   {
      OnRemovedItemsEvent(e);
   }

   void Notify_UpdateItemsEvent(object sender, AlarmItemsEventArgs e)
   {
      OnUpdateItemsEvent(e);
   }

   void Notify_AddItemsEvent(object sender, AlarmItemsEventArgs e)
   {
      OnAddItemsEvent(e);
   }


   /// <summary>
   /// Every HasOwner overload checks registration by ItemFullName; a null owner or alarm throws
   /// when its name is read.
   /// </summary>
   bool HasOwner(AlarmOwner owner)
   {
      return _owners.ContainsKey(owner.ItemFullName);
   }

   bool HasOwner(AlarmItem alarm)
   {
      return _owners.ContainsKey(alarm.ItemFullName);
   }

   bool HasOwner(string itemFullName)
   {
      return _owners.ContainsKey(itemFullName);
   }

}
