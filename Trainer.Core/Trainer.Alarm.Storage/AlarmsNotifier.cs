/*
 * Buffers inserted, updated and removed alarms in three queues, and a background task groups them
 * into batches that it raises as events. Producers call Inserted, Updated or Removed; on each pass
 * the loop takes one item, removed first, then inserted, then updated, and attaches the state
 * returned by GetGroupState. Only when all three queues are empty does it raise the pending
 * batches, in the order removed, inserted, updated, and then it sleeps 500 ms. Start must run
 * before any events flow, Reset stops the loop so Start can follow, and Close also disposes the
 * queues.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Trainer.Alarm.GroupState;

namespace Trainer.Alarm.Storage;

internal sealed class AlarmsNotifier
{
    private readonly BlockingCollection<AlarmItem> _inserted;
    private readonly BlockingCollection<AlarmItem> _updated;
    private readonly BlockingCollection<AlarmItem> _removed;

    private CancellationTokenSource _cancellationTokenSource;
    private bool _isStarted;

    /// <summary>
    /// An alarm is left out of every batch when this is unset or returns null for its ItemFullName.
    /// </summary>
    public Func<string, GroupIndicatorState> GetGroupState { get; set; }

    internal AlarmsNotifier()
    {
        _inserted = new BlockingCollection<AlarmItem>();
        _updated = new BlockingCollection<AlarmItem>();
        _removed = new BlockingCollection<AlarmItem>();
    }

    /// <summary>
    /// The queues have no bound, so TryAdd doesn't block; once Close has disposed them, these calls
    /// throw ObjectDisposedException to the caller.
    /// </summary>
    internal void Inserted(AlarmItem message) => _inserted.TryAdd(message);
    internal void Updated(AlarmItem message) => _updated.TryAdd(message);
    internal void Removed(AlarmItem message) => _removed.TryAdd(message);

    /// <summary>
    /// Drops stale queued items, then starts a new loop with its own cancellation source on the
    /// thread pool.
    /// </summary>
    internal void Start()
    {
        ClearCollections();
        _isStarted = true;
        _cancellationTokenSource = new CancellationTokenSource();
        Task.Run(() => Processing(_cancellationTokenSource.Token), _cancellationTokenSource.Token);
    }

    private void Processing(CancellationToken cancellationToken)
    {
        var insertedArgs = new AlarmItemsEventArgs();
        var updatedArgs = new AlarmItemsEventArgs();
        var removedArgs = new AlarmItemsEventArgs();
        
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // Takes at most one item per pass, so removals are handled before waiting inserts
                // and updates, and batches keep growing until every queue is empty.
                if (_removed.TryTake(out var removed))
                {
                    var groupState = GetGroupState?.Invoke(removed.ItemFullName);
                    if (groupState != null)
                    {
                        removedArgs.Add(new AlarmItemEventArgs(removed, groupState));
                    }
                }
                else if (_inserted.TryTake(out var inserted))
                {
                    var groupState = GetGroupState?.Invoke(inserted.ItemFullName);
                    if (groupState != null)
                    {
                        insertedArgs.Add(new AlarmItemEventArgs(inserted, groupState));
                    }
                }
                else if (_updated.TryTake(out var updated))
                {
                    var groupState = GetGroupState?.Invoke(updated.ItemFullName);
                    if (groupState != null)
                    {
                        updatedArgs.Add(new AlarmItemEventArgs(updated, groupState));
                    }
                }
                else if (!cancellationToken.IsCancellationRequested)
                {
                    // Each batch is swapped for an empty one before its event is raised, so
                    // handlers get an instance the loop no longer writes to.
                    if (!removedArgs.IsEmpty)
                    {
                        var args = removedArgs;
                        removedArgs = new AlarmItemsEventArgs();
                        OnRemovedItemsEvent(args);
                    }

                    if (!insertedArgs.IsEmpty)
                    {
                        var args = insertedArgs;
                        insertedArgs = new AlarmItemsEventArgs();
                        OnAddItemsEvent(args);
                    }

                    if (!updatedArgs.IsEmpty)
                    {
                        var args = updatedArgs;
                        updatedArgs = new AlarmItemsEventArgs();
                        OnUpdateItemsEvent(args);
                    }
                    
                    // Events fire only on an idle pass, so a steady stream of items holds them
                    // back; the sleep sets the least gap between flushes.
                    Thread.Sleep(500);
                }
            }
            catch (Exception exception)
            {
                // Exceptions from a take, a group-state lookup or an event handler are written to
                // the console and the loop keeps going; a batch already swapped out is not raised
                // again.
                Console.WriteLine($@"{nameof(AlarmsNotifier)} loop exception: {exception.Message} {exception.StackTrace}");
            }
        }
    }
    
    /// <summary>
    /// Empties the queues without blocking; the ObjectDisposedException thrown once the queues are
    /// disposed is swallowed.
    /// </summary>
    private void ClearCollections()
    {
        try
        {
            while (_inserted.Any())
            {
                _inserted.TryTake(out _);
            }

            while (_updated.Any())
            {
                _updated.TryTake(out _);
            }

            while (_removed.Any())
            {
                _removed.TryTake(out _);
            }
        }
        catch (ObjectDisposedException)
        {
            // ignored
        }
    }
    
    /// <summary>
    /// Cancels the loop and drops queued items but keeps the queues open, so Start can be called
    /// again; batches the loop had gathered but not yet raised are lost.
    /// </summary>
    internal void Reset()
    {
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }

        ClearCollections();
        _isStarted = false;
    }
    
    /// <summary>
    /// Like Reset, but it also disposes the queues, so later Inserted, Updated or Removed calls
    /// throw.
    /// </summary>
    internal void Close()
    {
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }

        ClearCollections();
        _inserted.Dispose();
        _updated.Dispose();
        _removed.Dispose();
    }
    
    /// <summary>
    /// These events are raised on the loop's thread-pool thread, not on the caller's thread.
    /// </summary>
    public event EventHandler<AlarmItemsEventArgs> AddItemsEvent;
    public event EventHandler<AlarmItemsEventArgs> UpdateItemsEvent;
    public event EventHandler<AlarmItemsEventArgs> RemovedItemsEvent;

    private void OnAddItemsEvent(AlarmItemsEventArgs args)
    {
        AddItemsEvent?.Invoke(this, args);
    }

    private void OnUpdateItemsEvent(AlarmItemsEventArgs args)
    {
        UpdateItemsEvent?.Invoke(this, args);
    }

    private void OnRemovedItemsEvent(AlarmItemsEventArgs args)
    {
        RemovedItemsEvent?.Invoke(this, args);
    }
}
