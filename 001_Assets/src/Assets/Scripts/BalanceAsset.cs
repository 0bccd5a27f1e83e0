/*
 * Table of balance values held as a single ScriptableObject instance, loaded the first time it is
 * asked for from the Resources asset "balance". ids holds row names and columns holds the RowAsset
 * for the same index.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public class BalanceAsset : ScriptableObject
{
    public List<string> ids;
    public List<RowAsset> columns;

    static BalanceAsset _instance = null;

    void OnEnable()
    {
        if (ids == null)
            ids = new List<string>();

        if (columns == null)
            columns = new List<RowAsset>();
    }

    public static BalanceAsset Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("Loading balance asset!");
                _instance = Resources.Load<BalanceAsset>("balance");
            }

            return _instance;
        }
    }

    public float getCell(string name, int index)
    {
        // The name is lowercased first, so ids must be stored in lowercase and kept index-aligned
        // with columns; an unknown name returns 0.
        int count = ids.IndexOf(name.ToLower());
        if (count != -1)
        {
            return columns[count].values[index];
        }
        return 0;
    }
}
