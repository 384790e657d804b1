using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a Set implementation that is both a ScriptableObject (Asset) 
/// as well as a collection that can be iterated over. 
/// This allows users to create different sets (for instance an enemy set) 
/// and then iterate over the objects in that set within a component that uses Update.
/// </summary>
public abstract class RuntimeSet<T> : ScriptableObject
{
    [HideInInspector]
    public List<T> Items = new List<T>();

    /// <summary>
    /// Duplicates are ignored, so each item appears at most once; Contains makes this a linear
    /// scan.
    /// </summary>
    public void Add(T something)
    {
        if (!Items.Contains(something))
            Items.Add(something);
    }

    /// <summary>
    /// Removing an item not in the set does nothing.
    /// </summary>
    public void Remove(T something)
    {
        if (Items.Contains(something))
            Items.Remove(something);
    }
}
