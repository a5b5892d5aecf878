/*
 * Records values read by the data provider's read bindings into a LiteDB file under the project
 * directory and returns them by source and time range. Reads arrive on whatever thread raises
 * ValueReaded and are only queued there. A one-second timer, Get and CloseAsync drain the queue
 * into the file under _sync, and each drain also deletes expired points and, above the size limit,
 * the older part of the stored time span. The file is opened lazily from ProjectDirectory and
 * reopened when that path changes. Recording starts only after IsDisabled is set to false, which
 * subscribes to the provider's current bindings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.Service;
using LiteDB;
using Trainer.CustomEventArgs;

namespace Trainer.Trend.Storage
{
    /// <summary>
    /// Хранилище трендов в файле LiteDB папки проекта: записывает значения привязок чтения поставщика данных
    /// по мере их чтения (пока запись не выключена), держит их TrendDurationSec секунд
    /// и не даёт файлу вырасти больше TrendStorageMaximumSizeInMb мегабайт.
    /// </summary>
    public sealed class TrendStorage : ITrendStorage
    {
        /// <summary>
        /// Short field names used in every stored document: source name, time in ticks and numeric
        /// value; s and t are indexed in GetCollection.
        /// </summary>
        private const string SourceField = "s";
        private const string TicksField = "t";
        private const string ValueField = "v";

        /// <summary>
        /// Points read but not yet written; binding event threads add to it without a lock, and
        /// Flush empties it under _sync.
        /// </summary>
        private readonly ConcurrentQueue<BsonDocument> _pending = new ConcurrentQueue<BsonDocument>();
        private readonly List<TagBinding> _bindings = new List<TagBinding>();
        private readonly object _sync = new object();
        private readonly Timer _flushTimer;
        private LiteDatabase _database;
        private string _databasePath;
        /// <summary>
        /// Starts disabled: nothing is subscribed or recorded until IsDisabled is set to false.
        /// </summary>
        private bool _isDisabled = true;

        public uint TrendDurationSec { get; set; }
        public int TrendStorageMaximumSizeInMb { get; set; }
        public string ProjectDirectory { get; set; }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                // Enabling re-subscribes to the provider's current read bindings. Disabling keeps
                // the subscriptions, and BindingValueReaded drops values while disabled.
                if (!value)
                {
                    AttachReadBindings();
                }
            }
        }

        public event EventHandler<TrendItemEventArgs> NewItemEvent;

        public TrendStorage()
        {
            // Flushes every 1000 ms on a thread-pool thread, starting 1000 ms after construction.
            _flushTimer = new Timer(_ => Flush(), null, 1000, 1000);
        }

        public IEnumerable<TrendItem> Get(string source, DateTime from, DateTime to)
        {
            lock (_sync)
            {
                // Writing pending points first lets this query return values that NewItemEvent has
                // already reported; Flush takes _sync again on the same thread, which a lock
                // allows.
                Flush();
                var collection = GetCollection();
                if (collection == null)
                {
                    return new List<TrendItem>();
                }
                // Matches the source and ticks between from.Ticks and to.Ticks, then sorts the
                // results by time in memory.
                return collection.Find(Query.And(Query.EQ(SourceField, source), Query.Between(TicksField, from.Ticks, to.Ticks)))
                    .Select(d => new TrendItem(new DateTime(d[TicksField].AsInt64), d[ValueField].AsDouble))
                    .OrderBy(item => item.Time)
                    .ToList();
            }
        }

        public Task ResetAsync()
        {
            return Task.Run(() =>
            {
                lock (_sync)
                {
                    // Pending points are dropped first so that the next flush cannot write values
                    // read before the reset.
                    _pending.Clear();
                    GetCollection()?.DeleteAll();
                }
            });
        }

        public Task CloseAsync()
        {
            return Task.Run(() =>
            {
                lock (_sync)
                {
                    // Order matters: pending points are written before the timer stops, and the
                    // database is disposed only after the bindings are unsubscribed. Clearing
                    // _databasePath makes GetCollection open the file again on its next use.
                    Flush();
                    _flushTimer.Dispose();
                    AttachBindings(Enumerable.Empty<TagBinding>());
                    _database?.Dispose();
                    _database = null;
                    _databasePath = null;
                }
            });
        }

        /// <summary>
        /// Подписка на привязки чтения текущего поставщика данных, по одной на источник.
        /// </summary>
        private void AttachReadBindings()
        {
            var bindings = ServiceContext.DataAccessProvider?.GetReadBindings();
            // Unset bindings are skipped, and of several bindings with the same Source only the
            // first is kept, so each source gets one subscription. With no provider, all existing
            // subscriptions are removed.
            AttachBindings(bindings?.Where(b => b.IsSet).GroupBy(b => b.Source).Select(g => g.First()) ?? Enumerable.Empty<TagBinding>());
        }

        private void AttachBindings(IEnumerable<TagBinding> bindings)
        {
            lock (_bindings)
            {
                // Old bindings are unsubscribed before the list is replaced so that they stop
                // feeding this storage.
                _bindings.ForEach(b => b.ValueReaded -= BindingValueReaded);
                _bindings.Clear();
                _bindings.AddRange(bindings);
                _bindings.ForEach(b => b.ValueReaded += BindingValueReaded);
            }
        }

        private void BindingValueReaded(object sender, ValueReadedEventArgs e)
        {
            // Runs on the thread that raises the event and only queues the point, so no database
            // work happens here.
            if (IsDisabled || e.Value == null)
            {
                return;
            }
            var item = new TrendItem(new DateTime(e.Ticks), e.ToDouble());
            _pending.Enqueue(new BsonDocument { [SourceField] = e.Source, [TicksField] = e.Ticks, [ValueField] = item.Value });
            // Listeners get the point at once, before it reaches the file on the next flush.
            NewItemEvent?.Invoke(this, new TrendItemEventArgs(e.Source, item));
        }

        /// <summary>
        /// Пишет накопленные точки, удаляет устаревшие и, если файл больше предела, старшую половину точек.
        /// </summary>
        private void Flush()
        {
            lock (_sync)
            {
                // Without a project directory there is nowhere to write, so queued points are
                // discarded.
                var collection = GetCollection();
                if (collection == null)
                {
                    _pending.Clear();
                    return;
                }
                var documents = new List<BsonDocument>();
                while (_pending.TryDequeue(out var document))
                {
                    documents.Add(document);
                }
                if (documents.Count > 0)
                {
                    collection.InsertBulk(documents);
                }
                var now = DateTime.Now.Ticks;
                // Example: with TrendDurationSec 3600, points older than now minus 36,000,000,000
                // ticks (one hour) are deleted.
                collection.DeleteMany(Query.LT(TicksField, now - TrendDurationSec * TimeSpan.TicksPerSecond));
                // The limit is in bytes, so 100 MB means 104,857,600 bytes; the count check keeps
                // Min from running on an empty collection.
                if (new FileInfo(_databasePath).Length > TrendStorageMaximumSizeInMb * 1024L * 1024L && collection.Count() > 0)
                {
                    var oldest = collection.Min(TicksField).AsInt64;
                    // Deletes points older than the midpoint between the oldest point and now: if
                    // the oldest point is one hour old, everything older than 30 minutes goes.
                    // Rebuild then compacts the file so that its size actually drops.
                    collection.DeleteMany(Query.LT(TicksField, oldest + (now - oldest) / 2));
                    _database.Rebuild();
                }
            }
        }

        private ILiteCollection<BsonDocument> GetCollection()
        {
            if (string.IsNullOrEmpty(ProjectDirectory))
            {
                return null;
            }
            var path = Path.Combine(ProjectDirectory, "Database", "Trends", "Trends.db");
            // A changed ProjectDirectory closes the previous file and opens the new one, creating
            // its folders; for a project directory P the file is P\Database\Trends\Trends.db.
            if (path != _databasePath)
            {
                _database?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                _database = new LiteDatabase(path);
                _databasePath = path;
                // These indexes serve the source and time filters used by Get and Flush.
                _database.GetCollection(nameof(TrendItem)).EnsureIndex(SourceField);
                _database.GetCollection(nameof(TrendItem)).EnsureIndex(TicksField);
            }
            return _database.GetCollection(nameof(TrendItem));
        }
    }
}
