/*
 * Keeps a stack of tagged requests for R.InputEnabled. push records a value and applies it at
 * once, and pop removes the first entry with the given tag. Removing the top entry restores the
 * new top's value, or true when the stack is empty; removing a lower entry leaves the flag
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RInputEnabled
{
    public static List<string> ids = new List<string>();
    public static List<bool> values = new List<bool>();

    public static void push(bool value, string tag)
    {
        values.Add(value);
        ids.Add(tag);
        setInput(value);
    }

    static public void pop(string tag)
    {
        var idx = ids.IndexOf(tag);
        if (idx != -1)
        {
            var last = ids.Count - 1;
            values.RemoveAt(idx);
            ids.RemoveAt(idx);

            if (idx == last)
            {
                if (values.Count > 0)
                    setInput(values[values.Count - 1]);
                else
                    setInput(true);
            }
        }
    }

    static void setInput(bool value)
    {
        R.InputEnabled = value;
    }

    static bool getInput()
    {
        return R.InputEnabled;
    }
}
