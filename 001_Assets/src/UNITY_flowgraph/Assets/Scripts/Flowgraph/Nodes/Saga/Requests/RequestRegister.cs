/*
 * Flowgraph node that registers a player through a Register unified request. start() clears
 * PlayerInfo, takes the name, password and email from the inputs with fallbacks, rewinds UserPrefs
 * and sends the request. When the reply arrives while the node still runs, OnResult stores the
 * returned identity in PlayerInfo, saves it, publishes playerId, userId and userName, and
 * continues via OnRegisterSuccess. When the reply carries no register result, it continues via
 * OnRegisterFailed instead.
 */
using UnityEngine;
using static Saga.Cloud;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphInput("userPassword", AnchorType.String)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("userEmail", AnchorType.String)]
    [FlowgraphOutput("OnRegisterSuccess", AnchorType.Event)]
    [FlowgraphOutput("OnRegisterFailed", AnchorType.Event)]
    [FlowgraphOutput("userId", AnchorType.String)]
    [FlowgraphOutput("userName", AnchorType.String)]
    [FlowgraphOutput("error", AnchorType.String)]
    [FlowgraphOutput("playerId", AnchorType.String)]
    public class RequestRegister : Node
    {
        global::RequestRegister request;
        public bool reset = false;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            // PlayerInfo is cleared before anything is sent, so the shared instance holds no
            // earlier identity while the request is pending or after a failure.
            PlayerInfo.sharedInstance.Clear();
            // Without a wired userName, the device's unique identifier from UnityEngine.SystemInfo
            // is used as the name. A missing password or email becomes an empty string.
            string userName = hasInput("userName") ? getInputString("userName", null) : UnityEngine.SystemInfo.deviceUniqueIdentifier;
            string userPassword = hasInput("userPassword") ? getInputString("userPassword", null) : string.Empty;
            string userMail = hasInput("userEmail") ? getInputString("userEmail", null) : string.Empty;

            UserPrefs.rewind();

            ALTEVEL.UnifiedRequest.Instance
               .AppendRequest(ALTEVEL.RequestMode.Register)
               .AppendInputField(ALTEVEL.InputParam.PlayerName, userName)
               .AppendInputField(ALTEVEL.InputParam.PlayerPassword, userPassword)
               .AppendInputField(ALTEVEL.InputParam.PlayerMail, userMail)
               .AppendInputField(ALTEVEL.InputParam.PlayerReset, false)
               .Send((data) =>
               {
                   // A reply that arrives after the node has ended is ignored.
                   if(isRunning)
                   {
                       end();
                       global::RequestRegister.RegisterResult response = data.Register;
                       OnResult(response);
                   }
               });
        }

        void OnResult(global::RequestRegister.RegisterResult registerData)
        {
            if (registerData != null)
            {
                PlayerInfo.sharedInstance.userName = registerData.UserName;
                PlayerInfo.sharedInstance.playerId = registerData.PlayerId;
                PlayerInfo.sharedInstance.userId = registerData.UserId;
                PlayerInfo.sharedInstance.Save();

                // The outputs are read back from PlayerInfo after the assignment and converted
                // with ToString, rather than taken from the reply directly.
                setValue("playerId", PlayerInfo.sharedInstance.playerId.ToString());
                setValue("userId", PlayerInfo.sharedInstance.userId.ToString());
                setValue("userName", PlayerInfo.sharedInstance.userName.ToString());

                SyncVia("OnRegisterSuccess");
            }
            else
            {
                GameConsole.LogError("Request register returned NULL!");
                SyncVia("OnRegisterFailed");
            }
        }
    }
}
