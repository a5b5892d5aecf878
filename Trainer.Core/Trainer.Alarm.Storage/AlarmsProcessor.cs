/*
 * Runs alarm work one request at a time on a background task; each queued request carries its data
 * and the callback that does the work. Callers enqueue through Add, Update, UpdateGroup or
 * AddChangeStateTo. The loop runs one callback per pass, taking state changes first, then
 * additions, single updates and group updates, and it sleeps 50 ms when every queue is empty.
 * StartProcessing begins the loop, Reset stops it and keeps the queues, and Close stops it and
 * disposes them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Trainer.Alarm.Storage.Interfaces;

namespace Trainer.Alarm.Storage;

internal sealed class AlarmsProcessor
{
    /// <summary>
    /// Each entry pairs an alarm with the action the loop will call with it.
    /// </summary>
    private readonly BlockingCollection<Tuple<AlarmItem, Action<AlarmItem>>> _addingCollection;
    private readonly BlockingCollection<Tuple<AlarmItem, Action<AlarmItem>>> _updatingCollection;
    private readonly BlockingCollection<Tuple<List<AlarmItem>, Action<List<AlarmItem>>>> _updatingGroupCollection;
    /// <summary>
    /// A state change carries a condition and the blank alarm; both are passed to the callback as
    /// its two arguments.
    /// </summary>
    private readonly BlockingCollection<Tuple<AlarmCondition, BlankAlarmItem, Action<AlarmCondition, BlankAlarmItem>>> _changeStateCollection;

    private CancellationTokenSource _cancellationTokenSource;
    private bool _isProcessingTaskStarted;

    internal AlarmsProcessor()
    {
        _addingCollection = new BlockingCollection<Tuple<AlarmItem, Action<AlarmItem>>>();
        _updatingCollection = new BlockingCollection<Tuple<AlarmItem, Action<AlarmItem>>>();
        _updatingGroupCollection = new BlockingCollection<Tuple<List<AlarmItem>, Action<List<AlarmItem>>>>();
        _changeStateCollection = new BlockingCollection<Tuple<AlarmCondition, BlankAlarmItem, Action<AlarmCondition, BlankAlarmItem>>>();
    }

    /// <summary>
    /// Enqueueing doesn't block and runs nothing; work happens only when the loop takes the entry,
    /// and after Close these calls throw ObjectDisposedException.
    /// </summary>
    internal void Add(Tuple<AlarmItem, Action<AlarmItem>> adding) => _addingCollection.TryAdd(adding);
    internal void Update(Tuple<AlarmItem, Action<AlarmItem>> updating) => _updatingCollection.TryAdd(updating);
    internal void UpdateGroup(Tuple<List<AlarmItem>, Action<List<AlarmItem>>> updatingGroup) => _updatingGroupCollection.TryAdd(updatingGroup);
    internal void AddChangeStateTo(Tuple<AlarmCondition, BlankAlarmItem, Action<AlarmCondition, BlankAlarmItem>> newState) => _changeStateCollection.TryAdd(newState);

    /// <summary>
    /// Drops any stale requests first, so only work queued after the start is run.
    /// </summary>
    internal void StartProcessing()
    {
        ClearCollections();
        _isProcessingTaskStarted = true;
        _cancellationTokenSource = new CancellationTokenSource();
        Task.Run(() => Processing(_cancellationTokenSource.Token), _cancellationTokenSource.Token);
    }
    
    /// <summary>
    /// Checking state changes first means a waiting state change runs before any waiting add or
    /// update, even one that was queued earlier.
    /// </summary>
    private void Processing(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                if (_changeStateCollection.TryTake(out var changingState))
                {
                    // A null callback throws here; the request is logged and then lost.
                    changingState.Item3.Invoke(changingState.Item1, changingState.Item2);
                }
                else if (_addingCollection.TryTake(out var adding))
                {
                    adding.Item2.Invoke(adding.Item1);
                }
                else if (_updatingCollection.TryTake(out var updating))
                {
                    updating.Item2.Invoke(updating.Item1);
                }
                else if (_updatingGroupCollection.TryTake(out var updatingGroup))
                {
                    updatingGroup.Item2.Invoke(updatingGroup.Item1);
                }
                else
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // The short sleep limits how long a new request waits while keeping the
                        // idle loop from spinning.
                        Thread.Sleep(50);
                    }
                }
            }
            catch (Exception exception)
            {
                // A failing callback is logged and not retried, and the loop moves on to the next
                // request.
                Console.WriteLine($@"{nameof(AlarmsProcessor)} loop exception: {exception.Message} {exception.StackTrace}");
            }
        }
    }
    
    /// <summary>
    /// Empties every queue without blocking and swallows the exception thrown once the queues are
    /// disposed.
    /// </summary>
    private void ClearCollections()
    {
        try
        {
            while (_addingCollection.Any())
            {
                _addingCollection.TryTake(out _);
            }

            while (_updatingCollection.Any())
            {
                _updatingCollection.TryTake(out _);
            }

            while (_updatingGroupCollection.Any())
            {
                _updatingGroupCollection.TryTake(out _);
            }
            
            while (_changeStateCollection.Any())
            {
                _changeStateCollection.TryTake(out _);
            }
        }
        catch (ObjectDisposedException)
        {
            // ignored
        }
    }
    
    /// <summary>
    /// Stops the loop and drops requests not yet processed, but leaves the queues open so
    /// StartProcessing can run again.
    /// </summary>
    internal void Reset()
    {
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }

        ClearCollections();
        _isProcessingTaskStarted = false;
    }
    
    /// <summary>
    /// Stops the loop and disposes the queues, so any later enqueue call throws.
    /// </summary>
    internal void Close()
    {
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }

        ClearCollections();
        _addingCollection.Dispose();
        _updatingCollection.Dispose();
        _updatingGroupCollection.Dispose();
        _changeStateCollection.Dispose();
    }
}
