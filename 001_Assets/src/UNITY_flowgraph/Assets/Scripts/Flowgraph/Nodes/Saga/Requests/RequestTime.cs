/*
 * Flowgraph node that fetches the current server time and records how far the local clock is from
 * it. The nested TimeRequest asks the timer service in send(), converts the timer result to a
 * DateTime in receive(), and is created and started by its New factory. The node's handler then
 * stores local time minus server time in PlayerInfo.timeDifference, publishes the server time on
 * Time and continues via OnSuccess.
 */
using UnityEngine;
using static Saga.Cloud;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.timer;

namespace flowgraph.nodes.saga.cloud {
    [System.Serializable]
    [FlowgraphOutput("Time", AnchorType.Other)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class RequestTime : Node {

        /// <summary>
        /// A SagaRequest subclass whose New method wires optional started and finished callbacks,
        /// sets the Timeout option and starts the request, so callers need no further call.
        /// </summary>
        public class TimeRequest : SagaRequest {
            public System.DateTime Result;

            public static TimeRequest New(RequestFinishedDelegate finished, RequestStartedDelegate started = null) {
                var newRequest = new TimeRequest();
                if(started != null) {
                    newRequest.OnRequestStarted += started;
                }
                if(finished != null) {
                    newRequest.OnRequestFinished += finished;
                }
                newRequest.options = SagaRequest.Options.Timeout;
                newRequest.start();
                return newRequest;
            }

            public override void send() {
                // Passing this hands the request itself to the timer service as the callback
                // target.
                timerService.GetCurrentTime(this);
            }

            public override void receive() {
                base.receive();
                // The base receive() runs first, then the stored result is cast to Timer and its
                // current time is kept in Result.
                Timer timerdata = (Timer)result;
                Result = timerdata.GetCurrentTime();
            }
        }

        public void Sync() {
            start();
        }

        public override void start() {
            base.start();
            TimeRequest.New(OnRequestFinished, null);
        }

        void OnRequestFinished(SagaRequest request) {
            if(isRunning) {
                end();
                System.DateTime target = (request as TimeRequest).Result;
                System.DateTime now = System.DateTime.Now;
                GameConsole.LogFormat("SERVER TIME: {0}", target.ToString("u"));
                GameConsole.LogFormat("CLIENT TIME: {0}", now.ToString("u"));
                // The difference is positive when the client is ahead. For example, a client at
                // 12:00:05 and a server at 12:00:00 give +5 seconds.
                System.TimeSpan timeDifferrece = now - target;
                PlayerInfo.timeDifference = timeDifferrece;
                GameConsole.LogFormat("TIME DIFFERRENCE: {0}", timeDifferrece.ToString());

                setValue("Time", target);
                SyncVia("OnSuccess");
            }
        }
    }
}
