/*
 * Flowgraph node that logs in with the userName and userPass inputs through a RequestLogin request
 * and routes on the result. A received reply with no error message stores the player and user ids
 * in PlayerInfo, saves it, publishes playerId and continues via OnLoginSuccess. A received reply
 * with an error message resets PlayerInfo and loads the Login scene instead of firing an output. A
 * reply that was not received, or that has no result, sets error and continues via OnLoginFailed.
 */
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphOutput("OnLoginFailed", AnchorType.Event)]
    [FlowgraphOutput("userId", AnchorType.String)]
    [FlowgraphOutput("error", AnchorType.String)]
    [FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnLoginSuccess", AnchorType.Event)]
    [FlowgraphInput("userPass", AnchorType.String)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphOutput("playerId", AnchorType.String)]
    public class RequestLogin : Node
    {  
        global::RequestLogin request;
		
		public void Sync()
		{
			start();
		}
		
        public override void start()
        {
            // Inputs are read when start() runs, so they reflect the values wired at the moment
            // Sync fires.
            string userName = getInputString("userName", null);
            string userPass = getInputString("userPass", null);
			request = global::RequestLogin.New(userName, userPass, OnRequestFinished, null);
            base.start();
        }

        void OnRequestFinished(SagaRequest request)
        {
            // Unlike RequestItems, this handler ends the node and acts without checking isRunning.
            end();
            global::RequestLogin loginRequest = request as global::RequestLogin;
                        
            if (loginRequest != null && loginRequest.Result != null)
            {                
                // A result that exists but whose status is not Received still reports its
                // ErrorMessage through error.
                if (request.status != SagaRequest.Status.Received)
                {
                    setValue("error", loginRequest.Result.ErrorMessage);
                    SyncVia("OnLoginFailed");
                }
                else
                {
                    if (string.IsNullOrEmpty(loginRequest.Result.ErrorMessage))
                    {
                        PlayerInfo.sharedInstance.playerId = (SafeString)loginRequest.Result.PlayerId;
                        PlayerInfo.sharedInstance.userId = (SafeString)loginRequest.Result.UserId;
                        PlayerInfo.sharedInstance.Save();
                        setValue("playerId", loginRequest.Result.PlayerId.ToString());
                        SyncVia("OnLoginSuccess");
                    }
                    else
                    {
                        GameConsole.LogErrorFormat("Login error: {0}", loginRequest.Result.ErrorMessage);
						// The stored identity is cleared before the scene change, and neither
						// login output fires on this path.
						PlayerInfo.sharedInstance.Reset();
                        SceneManager.sharedManager.changeSceneAsync(SceneIDs.Login, null);
                    }
                }
            }
            else
            {
                setValue("error", loginRequest.ErrorMessage);
                SyncVia("OnLoginFailed");
            }
        }
    }
}
