/*
 * Logs in with a user name and password. New sets the Timeout option, hooks the callbacks,
 * replaces null credentials with empty strings and starts the request. send passes both values to
 * requestLogin. receive reads a LoginResult holding the user id, player id and error text.
 */
using Saga.Database;

public class RequestLogin : SagaRequest {

    private string userName;
    private string userPassword;

    public LoginResult Result = null;

    public static RequestLogin New(string auserName, string auserPassword, RequestFinishedDelegate finished, RequestStartedDelegate started = null) {
        RequestLogin r = new RequestLogin();

        r.options = Options.Timeout;

        if (null != started) r.OnRequestStarted += started;
        if (null != finished) r.OnRequestFinished += finished;

        // Null credentials become empty strings, so send never adds a null value.
        r.userName = (auserName == null) ? "" : auserName;
        r.userPassword = (auserPassword == null) ? "" : auserPassword;
        r.start();
        return r;
    }

    public override void send() {
        global::SimpleJSON.JSONClass loginSettings = new global::SimpleJSON.JSONClass();
        loginSettings.Add("userName", userName);
        loginSettings.Add("userPassword", userPassword);

        RunJavaCode("requestLogin", loginSettings, this);
    }

    public override void receive() {
        Result = deserializeCodeResult<LoginResult>();
    }

    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<LoginResult>))]
    public class LoginResult : DbBase {
        /// <summary>
        /// The keys uid, pid and err map onto the three result properties.
        /// </summary>
        [Db("uid")]
        public string UserId { get; set; }

        [Db("pid")]
        public string PlayerId { get; set; }

        [Db("err")]
        public string ErrorMessage { get; set; }
    }
}
