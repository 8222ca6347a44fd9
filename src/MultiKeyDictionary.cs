/*
 * Two-level dictionary in which an outer key maps to an inner dictionary; reading a missing outer
 * key through the indexer adds an empty inner dictionary and returns it.
 */
using System.Collections.Generic;
using UnityEngine;
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    new public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                this.Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> temp;
            this.TryGetValue(key, out temp);
            return temp;
        }
    }

    /// <summary>
    /// Checks both levels without adding an inner dictionary, unlike the indexer.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> temp;
        this.TryGetValue(key1, out temp);
        if (temp == null)
            return false;
        return temp.ContainsKey(key2);
    }
}
