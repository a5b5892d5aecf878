/*
 * Keeps the tag bindings that belong to one alarm item and derives a storage collection name from
 * the item's full name. Setting ItemFullName recomputes CollectionName at once, and null bindings
 * are dropped when added.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccess.CommonBinding;

namespace Trainer.Alarm.Storage;

public class AlarmOwner
{
    private string _itemFullName = string.Empty;
    
    public string ItemFullName
    {
        get => _itemFullName;
        set 
        { 
            _itemFullName = value;
            CollectionName = ToAllowCollectionName(_itemFullName);
        }
    }
    
    private List<TagBinding> ValueBindings { get; set; } = new();

    public string CollectionName { get; private set; }
    /// <summary>
    /// False when there are no bindings at all.
    /// </summary>
    public bool IsAnySet => ValueBindings.Any(e => e.IsSet);

    public void Add(TagBinding tagBinding)
    {
        if (tagBinding != null)
        {
            ValueBindings.Add(tagBinding);
        }
    }

    public void AddRange(IEnumerable<TagBinding> tagBindings)
    {
        foreach (var tagBinding in tagBindings)
        {
            if (tagBinding != null)
            {
                ValueBindings.Add(tagBinding);
            }
        }
    }

    /// <summary>
    /// Returns the first binding with a matching Source, or null.
    /// </summary>
    public TagBinding Get(string source) => ValueBindings.FirstOrDefault(e => e.Source == source);

    /// <summary>
    /// Replaces each character that isn't a letter, digit or underscore with '_', then prefixes
    /// "CN" if the result starts with '_' or a digit. Example: "1.A b" becomes "1_A_b" and then
    /// "CN1_A_b". A null name throws in the loop and an empty one throws at name[0], so
    /// ItemFullName must be non-empty.
    /// </summary>
    private string ToAllowCollectionName(string nameCandidate)
    {
        var name = "";

        foreach (var symbolCandidate in nameCandidate)
        {
            if (char.IsLetterOrDigit(symbolCandidate) || symbolCandidate == '_')
            {
                name += symbolCandidate;
            }
            else
            {
                name += '_';
            }
        }

        if (name[0] == '_' || char.IsDigit(name[0]))
        {
            name = name.Insert(0, "CN");
        }
        
        return name;
    }
}
