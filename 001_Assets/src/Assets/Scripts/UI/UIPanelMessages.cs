/*
 * Shows short coloured messages from a fixed pool of six items spawned by UIPanelMessages.
 * addMessage reuses the first hidden item, and each item stays visible for one second and then
 * hides itself, which returns it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMessageItem : MonoBehaviour
{
    public Text textTitle;

    float elapsedTime = 0.0f;
    float totalTime   = 1.0f;

    public void init(string text, Color color)
    {
        textTitle.text = text;
        // Alpha is forced to 1, so the message is fully opaque whatever colour is passed in.
        textTitle.color = new Color(color.r, color.g, color.b, 1);

        elapsedTime = 0.0f;
        gameObject.SetActive(true);
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= totalTime)
        {
            gameObject.SetActive(false);
        }
    }
}

public class UIPanelMessages : UISpawner
{
    List<UIMessageItem> items;

    void initItems()
    {
        clear();

        items = new List<UIMessageItem>();
        for (int i=0; i<6; ++i)
        {
            var item = spawn<UIMessageItem>(true);
            item.gameObject.SetActive(false);
            items.Add(item);
        }
    }

    void Start()
    {
        if (items == null)
        {
            initItems();
        }
    }

    public UIMessageItem FindInactiveItem()
    {
        foreach(var item in items)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        return null;
    }

    public UIMessageItem addMessage(string text, Color color)
    {
        // Built lazily here as well as in Start, since a message can arrive before Start has run.
        if (items == null)
        {
            initItems();
        }
        var item = FindInactiveItem();
        // When all six items are visible, none is found: the message is dropped and null is
        // returned.
        if (item)
        {
            item.init(text, color);
        }
        return item;
    }
}
