/*
 * Supplies a scroll view with twelve rows, each holding a label and the CityButton action to run.
 * Start takes the AEScrollViewHandler on the same GameObject and installs the row-count and
 * row-fill callbacks.
 */
using System;
using ALTEVEL;
using UnityEngine;
using TMPro;

public class CityButtonTable : MonoBehaviour
{
    AEScrollViewHandler scrollView;

    /// <summary>
    /// Column 0 holds the row label and column 1 the action. Row order is display order, with Map
    /// placed first ahead of the alphabetical rest.
    /// </summary>
    private object[,] items = new object[,]{
        {"Map", CityButton.Action.Map},
        {"Auction", CityButton.Action.Auction},
        {"Blacksmith", CityButton.Action.Blacksmith},
        {"Event Log", CityButton.Action.EventLog},
        {"Guilds", CityButton.Action.Guilds},
        {"Live Events", CityButton.Action.LiveEvents},
        {"Lottery", CityButton.Action.Lottey},
        {"Lore", CityButton.Action.Lore},
        {"Shop", CityButton.Action.Shop},
        {"Tavern", CityButton.Action.Tavern},
        {"Training", CityButton.Action.Training},
        {"Vault", CityButton.Action.Vault}
    };

	void Start () {
        scrollView = GetComponent<AEScrollViewHandler>();
        scrollView.del_ItemsCount = ItemsCount;
        scrollView.del_SetItemAtRow = SetItemForRow; 
	}

    int ItemsCount()
    {
        return items.GetLength(0);
    }

    void SetItemForRow(GameObject obj, int index)
    {
        // Each row object needs a child named "txt" carrying a tk2dTextMesh, and a CityButton on
        // its root. The index must be in the range 0 to 11.
        obj.transform.FindChild("txt").GetComponent<tk2dTextMesh>().text = items[index,0] as string;
        obj.GetComponent<CityButton>().action = (CityButton.Action)items[index, 1];
    }
}
