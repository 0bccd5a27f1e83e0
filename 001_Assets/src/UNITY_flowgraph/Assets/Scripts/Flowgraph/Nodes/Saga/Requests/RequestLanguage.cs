/*
 * Flowgraph node that downloads localized strings page by page. Sync reloads PlayerInfo, resets
 * the page index to 0 and captures the last language update date. start() then sends a
 * LocalizedLanguage request for the current page with that date. Each reply carrying English
 * strings is passed to LanguageAsset, and its update date is saved to the client info. While
 * repeatRequest is set, the next page is requested; after the last page, the page count is logged
 * and control continues via OnSuccess. A reply without strings goes to OnFailed.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga.Database;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class RequestLanguage : Node
    {
        global::RequestLanguage request;
        /// <summary>
        /// The date is captured once per Sync, so every page of one download sends the same date
        /// even though each reply overwrites LastLangDateTime.
        /// </summary>
        private string lastdate;
        private int langPageIdx;

        public void Sync()
        {
            PlayerInfo.sharedInstance.Load();
            langPageIdx = 0;
            lastdate = Saga.Utils.Convert.toString(PlayerInfo.sharedInstance.clientInfo.LastLangDateTime);
            // A stored date equal to DateTime.MinValue is only logged as an error, and the request
            // still goes ahead.
            if (lastdate == Saga.Utils.Convert.toString( System.DateTime.MinValue))
                Debug.LogErrorFormat("Last LocalLang ClientInfo Date WAS MIN");
            GoogleAnaliticsComponent.Instance.LogEvent("debug_stats", "strings_update_date", lastdate, 0);
            start();
        }

        public override void start()
        {
            base.start();
            ALTEVEL.UnifiedRequest.Instance.
                AppendRequest(ALTEVEL.RequestMode.LocalizedLanguage).
                AppendInputField(ALTEVEL.InputParam.LangInput, new LangInput(new int[] { langPageIdx }, lastdate)).
                Send(OnAEResult);
        }

        public void OnAEResult(ALTEVEL.UnifiedRequest.Output data)
        {
            if (isRunning)
            {
                // The node ends before either branch, and a further page is fetched by calling
                // start() again with the incremented index.
                end();
                var output = data.LanguageOutput;
                if (output.lang_en != null)
                {
                    var stringIDList = output.lang_en;
                    LanguageAsset.Instance.set(stringIDList);
                    var lastUpdateString = output.lastDateUpdated;
                    PlayerInfo.sharedInstance.clientInfo.LastLangDateTime = Saga.Utils.Convert.toDateTime(lastUpdateString, PlayerInfo.GetServerTime());
                    PlayerInfo.sharedInstance.Save();
                    if (output.repeatRequest)
                    {
                        langPageIdx++;
                        start();
                    }
                    else
                    {
                        // langPageIdx is zero-based, so adding 1 gives the number of pages
                        // fetched. For example, pages 0, 1 and 2 log 3.
                        GoogleAnaliticsComponent.Instance.LogEvent("debug_stats", "strings_downloaded_pages", Saga.Utils.Convert.toString(langPageIdx+1), 0);
                        PlayerInfo.sharedInstance.Save();
                        SyncVia("OnSuccess");
                    }
                        
                }
                else
                {
                    SyncVia("OnFailed");
                }
            }
        }
    }
}
