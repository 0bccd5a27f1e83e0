/*
 * Calls a named custom-code function and waits for the result with a timeout. Sync parses the json
 * input, sends the call with this node as its callback, and starts the node. OnSuccess publishes
 * the response on Result. An exception, or ConnectionTimeout seconds with no reply, ends the node
 * and fires OnFailed.
 */
using UnityEngine;
using System;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.customcode;


namespace flowgraph.nodes.cloud{
[Serializable]
    [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphInput("json", AnchorType.String)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("Result", Type = AnchorType.Other)]
    [FlowgraphNode("RunCode")]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]

    public class RunCode : Node, App42CallBack
    {
        public string Function;
        [NonSerialized]
        [HideInInspector]
        public float timeElapsed = 0f;
        public float ConnectionTimeout = 5f;

        public void Sync()
        {
            timeElapsed = 0f;
            var context = getInputString("json", "{}");
                              
            var param = JObject.Parse(context) as JSONClass;
            // App42Cloud.Sync must succeed before this runs, because codeService is set only
            // there.
            App42Cloud.codeService.RunJavaCode(Function, param, this);
            start();
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                timeElapsed += dt;
                if (timeElapsed >= ConnectionTimeout)
                {
                    end();
                    SyncVia("OnFailed");
                }
            }
        }

        public override float GetProgress()
        {
            return Mathf.Clamp01(timeElapsed / ConnectionTimeout);
        }

        public void OnSuccess(object response)
        {
            // Once the node has ended, later callbacks are ignored, so a reply after a timeout
            // fires nothing; a null response leaves the node running until the timeout.
            if (isRunning)
            {
                if (response != null)
                {
                    setValue("Result", response);
                    end();
                    SyncVia("OnSuccess");
                }
            }
        }

        public void OnException(System.Exception exeption)
        {
            if (isRunning)
            {
                end();
                SyncVia("OnFailed");
            }
        }
    }
}
