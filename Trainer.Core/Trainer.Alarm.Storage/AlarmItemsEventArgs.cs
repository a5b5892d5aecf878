/*
 * Gathers per-alarm event data into one batch that is indexed two ways, by the alarm's
 * ItemFullName and by its Source. Each Add puts the same entry into both indexes and keeps arrival
 * order within each key's list, so the latest entry for an item or a source can be fetched.
 * IsEmpty and ItemArgsCollection look only at the item index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trainer.Alarm.GroupState;

namespace Trainer.Alarm.Storage;

public class AlarmItemsEventArgs : EventArgs
{
    public bool IsEmpty => _itemArgsDictionary.Count == 0;
    /// <summary>
    /// Within an item, entries come in insertion order; the order across items follows the
    /// dictionary's enumeration.
    /// </summary>
    public IEnumerable<AlarmItemEventArgs> ItemArgsCollection => _itemArgsDictionary.Values.SelectMany(e => e);

    private readonly Dictionary<string, List<AlarmItemEventArgs>> _itemArgsDictionary;
    private readonly Dictionary<string, List<AlarmItemEventArgs>> _sourceArgsDictionary;

    public AlarmItemsEventArgs()
    {
        _itemArgsDictionary = new Dictionary<string, List<AlarmItemEventArgs>>();
        _sourceArgsDictionary = new Dictionary<string, List<AlarmItemEventArgs>>();
    }
    public AlarmItemsEventArgs(IEnumerable<AlarmItem> alarms, GroupIndicatorState groupState) : this()
    {
        Add(alarms, groupState);
    }

    public bool ContainsItem(string itemFullName) => _itemArgsDictionary.ContainsKey(itemFullName);
    public bool ContainsSource(string source) => _sourceArgsDictionary.ContainsKey(source);
    
    /// <summary>
    /// Both ItemFullName and Source are used as dictionary keys, so a null in either throws here.
    /// </summary>
    public void Add(AlarmItemEventArgs args)
    {
        if (!_itemArgsDictionary.ContainsKey(args.Alarm.ItemFullName))
        {
            _itemArgsDictionary.Add(args.Alarm.ItemFullName, new List<AlarmItemEventArgs>());
        }
        _itemArgsDictionary[args.Alarm.ItemFullName].Add(args);
        
        if (!_sourceArgsDictionary.ContainsKey(args.Alarm.Source))
        {
            _sourceArgsDictionary.Add(args.Alarm.Source, new List<AlarmItemEventArgs>());
        }
        _sourceArgsDictionary[args.Alarm.Source].Add(args);
    }

    /// <summary>
    /// Adds only the alarms whose ItemFullName matches the group state's and skips the rest; an
    /// alarm with a null ItemFullName throws on Equals.
    /// </summary>
    public void Add(IEnumerable<AlarmItem> alarms, GroupIndicatorState groupState)
    {
        foreach (var alarm in alarms)
        {
            if (alarm.ItemFullName.Equals(groupState.ItemFullName))
            {
                Add(new AlarmItemEventArgs(alarm, groupState));
            }
        }
    }
    
    /// <summary>
    /// Returns the entry added most recently for the item, or null if there is none.
    /// </summary>
    public AlarmItemEventArgs GetLastItemArgs(string itemFullName)
    {
        if (_itemArgsDictionary.ContainsKey(itemFullName))
        {
            return _itemArgsDictionary[itemFullName].Last();
        }

        return null;
    }
    
    public AlarmItemEventArgs GetLastSourceArgs(string source)
    {
        if (_sourceArgsDictionary.ContainsKey(source))
        {
            return _sourceArgsDictionary[source].Last();
        }

        return null;
    }
}
