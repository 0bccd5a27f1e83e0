/*
 * Installs the scroll view's row-count and row-fill callbacks in Start and removes them in
 * OnDestroy. The list always reports 13 rows, and SetItemForRow leaves each row unchanged.
 */
using System;
using UnityEngine;
using ALTEVEL;

public class SceneEventLog : IScene
{
    public AEScrollViewHandler scrollView;

    void Start()
    {
        scrollView.del_ItemsCount = new delItemsCount(ItemsCount);
        scrollView.del_SetItemAtRow = new delSetItemAtRow(SetItemForRow);
    }

    void OnDestroy()
    {
        // Clearing the callbacks leaves the scroll view holding no references to this destroyed
        // scene's methods.
        scrollView.del_ItemsCount = null;
        scrollView.del_SetItemAtRow = null;
    }

    int ItemsCount()
    {
        return 13;
    }

    void SetItemForRow(GameObject obj, int index)
    {
      
    }
    public void ButtonClick(AuctionButton.Action action)
    {
        switch (action)
        {

        }
    }

}
