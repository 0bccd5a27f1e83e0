/*
 * Registers a user from a name, password and email, with a reset flag passed along. New sets the
 * timeout option, fills the fields and callbacks, and then calls start. send runs the
 * "requestRegister" server code with those values as JSON. receive parses the reply into
 * RegisterResult, which holds the user and player ids or an error message.
 */
using Saga.Database;
using Saga.Database.Entities;

public class RequestRegister : SagaRequest {

    private string userEmail;
    private string userName;
    private string userPassword;
    private bool reset;

    public RegisterResult Result = null;

    public RequestRegister() : base() {
    }

    public static RequestRegister New(string auserName, string auserPassword, string userEmail, bool reset, RequestFinishedDelegate finished, RequestStartedDelegate started = null) {
        RequestRegister r = new RequestRegister();

        // The timeout option is set before start, so it is already in place when the request
        // begins.
        r.options = Options.Timeout;

        if (null != started) r.OnRequestStarted += started;
        if (null != finished) r.OnRequestFinished += finished;

        r.reset = reset;
        // Null arguments become empty strings, so every JSON field is always a string.
        r.userEmail = (userEmail == null) ? "" : userEmail;
        r.userName = (auserName == null)? "": auserName;
        r.userPassword = (auserPassword == null)? "": auserPassword;
        r.start();
        return r;
    }

    public override void send() {
        global::SimpleJSON.JSONClass registerSettings = new global::SimpleJSON.JSONClass();
        registerSettings.Add("userName", userName);
        registerSettings.Add("userPassword", userPassword);
        registerSettings.Add("userEmail", userEmail);
        // The bool is sent as the text "True" or "False".
        registerSettings.Add("reset", "" + reset);

        RunJavaCode("requestRegister", registerSettings, this);
    }

    public override void receive() {
        Result = deserializeCodeResult<RegisterResult>();
    }

    /// <summary>
    /// The reply's "uid", "pid" and "err" keys map onto UserId, PlayerId and ErrorMessage.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<RegisterResult>))]
    public class RegisterResult : DbBase {
        public RegisterResult() {
        }

        [Db("userName")]
        public string UserName { get; set; }

        [Db("uid")]
        public string UserId { get; set; }

        [Db("pid")]
        public string PlayerId { get; set; }

        [Db("err")]
        public string ErrorMessage { get; set; }
    }
}
