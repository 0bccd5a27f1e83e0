/*
 * Steps through an enumerable input, one item per update. Sync copies the Array input into a list
 * and starts the node. Each update publishes the next element on Item and fires OnStep. After the
 * last element the node ends and fires OnFinished. A null or empty array fires OnFinished at once.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


namespace flowgraph.nodes.common
{

    [Serializable]
    [FlowgraphInput("Array", AnchorType.Array)]
    [FlowgraphOutput("OnFinished", AnchorType.Default)]
    [FlowgraphOutput("OnStep", AnchorType.Event)]
    [FlowgraphNode("Foreach")]
    [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphOutput("Item", AnchorType.Other)]

    public class Foreach : Node
    {
        private int totalElements;
        private int currentElement;
        private List<object> items;

        public void Sync()
        {
            currentElement = 0;
            totalElements = 0;

            object array = getInputValue("Array", null);

            if (array != null)
            {
                var o = ((System.Collections.IEnumerable)array);

                items = new List<object>(o.Cast<object>()); 
                totalElements = items.Count;   
                Debug.Log("ARRAY LENGTH : " + totalElements);
            }
            else
            {
                Debug.LogWarning("INPUT ARRAY IS NULL");
            }

            if (totalElements > 0)
            {
                start();
            }
            else
            {
                end();
                SyncVia("OnFinished");
            }
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                // Item is set before OnStep fires, so nodes reached through OnStep read the
                // current element; with 3 items, updates emit indices 0, 1 and 2, and the third
                // update also fires OnFinished.
                setValue("Item", items[currentElement]);
                SyncVia("OnStep");

                currentElement++;

                if (currentElement >= totalElements)
                {
                    end();
                    SyncVia("OnFinished");
                }
            }
        }

        public override float GetProgress()
        {
            if (isRunning && totalElements > 0)
            {
                // For example, after 1 of 4 items this returns 0.25; Mathf.Round does not change
                // these whole counts.
                return Mathf.Clamp01(Mathf.Round((float)currentElement) / Mathf.Round((float)totalElements));
            }

            return float.NegativeInfinity;
        }
    }
}
