/*
 * Stores string pairs in two parallel lists of equal length and searches them one entry at a time.
 * Add allows duplicate keys.
 */
using System.Collections.Generic;

public class KeyValueList
{
    private List<string> keys, values;
    public KeyValueList()
    {
        keys = new List<string>();
        values = new List<string>();
    }
    public string this[string key]
    {
        get
        {
            for (int i = 0; i < keys.Count; i++)
            {
                // Returns the value of the first match, or null when the key is absent.
                if (keys[i].Equals(key))
                {
                    return values[i];
                }
            }
            return null;
        }
        set
        {
            for (int i = 0; i < keys.Count; i++)
            {
                // Overwrites every matching entry. A key that is absent is ignored rather than
                // added.
                if (keys[i].Equals(key))
                {
                    values[i] = value;
                }
            }
        }
    
    }

    public void Add(string key, string value)
    {
        keys.Add(key);
        values.Add(value);
    }

    public void Remove(string key)
    {
        // IndexOf finds only the first occurrence, so a duplicate of the key stays in the list.
        int index = keys.IndexOf(key);
        if (index >= 0)
        {
            values.RemoveAt(index);
            keys.RemoveAt(index);
        }
    }
    public void Clear()
    {
        keys.Clear();
        values.Clear();
    }
}
