/*
 * Keeps one set of read bindings and one set of write bindings, both served through a single
 * DataAccessClient. Start launches a long-running loop that runs until Stop cancels it. Each cycle
 * resolves missing descriptors, reads all resolved read bindings in one call and stores their
 * values without events. It then calls ForceValueReadedInvoke on every read binding. Write
 * resolves a binding on demand and sends a single value. _lock guards the sets and the start
 * state, while _resolveLock serializes descriptor lookup between the loop and writers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.VariableDescriptor;

namespace DataAccess.Service
{
    /// <summary>
    /// Поставщик данных: циклически читает переменные привязок с источника и пишет в него значения.
    /// Привязки без лицензии (TagBinding.IsLicensed) не читаются и не пишутся; пока поставщик не запущен, запись не идёт.
    /// </summary>
    public class DataAccessProvider
    {
        private readonly DataAccessClient _client;
        private readonly int _readInterval;
        /// <summary>
        /// Adding the same binding twice leaves one entry.
        /// </summary>
        private readonly HashSet<TagBinding> _readBindings = new HashSet<TagBinding>();
        private readonly HashSet<TagBinding> _writeBindings = new HashSet<TagBinding>();
        private readonly object _lock = new object();
        private readonly object _resolveLock = new object();
        private CancellationTokenSource _cancellation;

        public bool IsStarted { get; private set; }

        /// <summary>
        /// Длительность последнего цикла чтения, мс.
        /// </summary>
        public long ElapsedTimeOfReadProcessInMs { get; private set; }

        public DataAccessProvider(DataAccessClient client, int readInterval)
        {
            _client = client;
            _readInterval = readInterval;
        }

        public void AddReadBinding(TagBinding binding)
        {
            Add(_readBindings, binding);
        }

        public void AddWriteBinding(TagBinding binding)
        {
            Add(_writeBindings, binding);
        }

        public IEnumerable<TagBinding> GetReadBindings()
        {
            lock (_lock)
            {
                // A snapshot array lets callers enumerate while other threads add bindings.
                return _readBindings.ToArray();
            }
        }

        /// <summary>
        /// Запускает цикл чтения раз в ReadInterval мс.
        /// </summary>
        public DataAccessProvider Start()
        {
            lock (_lock)
            {
                // Start does nothing while already running; a Start after Stop creates a fresh
                // token source and a new loop.
                if (!IsStarted)
                {
                    IsStarted = true;
                    _cancellation = new CancellationTokenSource();
                    var token = _cancellation.Token;
                    // LongRunning gives the loop its own thread, since it blocks between cycles.
                    Task.Factory.StartNew(() => ReadLoop(token), TaskCreationOptions.LongRunning);
                }
            }
            return this;
        }

        /// <summary>
        /// Находит на источнике переменные всех привязок, ещё не найденных.
        /// </summary>
        public void ResolveVariables()
        {
            TagBinding[] bindings;
            lock (_lock)
            {
                // Union merges a binding registered for both reading and writing, so it is
                // resolved once.
                bindings = _readBindings.Union(_writeBindings).ToArray();
            }
            Resolve(bindings);
        }

        public void Stop()
        {
            lock (_lock)
            {
                IsStarted = false;
                _cancellation?.Cancel();
            }
        }

        public void Write(TagBinding binding, IComparable value)
        {
            if (binding == null || binding.IsNotSet || !binding.IsLicensed || !IsStarted)
            {
                return;
            }
            // Resolve leaves Descriptor null when the source is unreachable, hence the check
            // below.
            Resolve(new[] { binding });
            if (binding.Descriptor == null)
            {
                return;
            }
            try
            {
                _client.Write(binding.Descriptor, value);
            }
            catch (Exception)
            {
                // A throwing write marks the descriptor failed instead of propagating the
                // exception.
                binding.Descriptor.IsFailed = true;
            }
        }

        private void Add(HashSet<TagBinding> bindings, TagBinding binding)
        {
            // Null or unset bindings are dropped silently and never reach the loop or the
            // resolver.
            if (binding != null && binding.IsSet)
            {
                lock (_lock)
                {
                    bindings.Add(binding);
                }
            }
        }

        private void Resolve(IEnumerable<TagBinding> bindings)
        {
            lock (_resolveLock)
            {
                // Only bindings without a descriptor are looked up, so a found descriptor is
                // reused on later calls.
                foreach (var binding in bindings.Where(e => e.Descriptor == null && e.IsLicensed))
                {
                    try
                    {
                        binding.Descriptor = _client.Resolve(binding.Source);
                    }
                    catch (Exception)
                    {
                        // The return also skips the remaining bindings of this batch.
                        return; // источник недоступен: попытка в следующем цикле
                    }
                }
            }
        }

        private void ReadLoop(CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            while (!token.IsCancellationRequested)
            {
                stopwatch.Restart();
                ReadAll(token);
                ElapsedTimeOfReadProcessInMs = stopwatch.ElapsedMilliseconds;
                // Waits out the rest of the interval; for example, a 500 ms interval after a 120
                // ms cycle waits 380 ms. A cycle longer than the interval starts the next cycle at
                // once. Cancel ends the wait early through the token's WaitHandle.
                token.WaitHandle.WaitOne(Math.Max(0, _readInterval - (int)stopwatch.ElapsedMilliseconds));
            }
        }

        private void ReadAll(CancellationToken token)
        {
            var bindings = GetReadBindings().ToArray();
            Resolve(bindings);
            // Unresolved bindings are left out of the read but still get the notification below.
            var resolved = bindings.Where(e => e.Descriptor != null).ToArray();
            var descriptors = resolved.Select(e => e.Descriptor).ToArray();
            try
            {
                var values = _client.Read(descriptors);
                for (int i = 0; i < resolved.Length; i++)
                {
                    // A failed item keeps its previous value.
                    if (!descriptors[i].IsFailed)
                    {
                        resolved[i].SetValueWithoutEventValueReadedInvoke(values[i]);
                    }
                }
            }
            catch (Exception)
            {
                // If the whole read throws, every descriptor in the batch is marked failed.
                foreach (DescriptorBase descriptor in descriptors)
                {
                    descriptor.IsFailed = true;
                }
            }
            foreach (var binding in bindings)
            {
                // Cancellation between notifications ends the cycle without notifying the
                // remaining bindings.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                binding.ForceValueReadedInvoke();
            }
        }
    }
}
