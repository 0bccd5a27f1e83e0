using System;
using com.shephertz.app42.paas.sdk.csharp;
using SimpleJSON;
using Xunit;

// Through Saga.Cloud (CloudObject.cs) as the request classes call it; the SagaRequest
// pipeline itself is not in the build yet (it waits for the UI classes, issue 5).
public class RequestTests
{
	class Callback : App42CallBack
	{
		public object Response;
		public Exception Error;
		public void OnSuccess(object response) { Response = response; }
		public void OnException(Exception ex) { Error = ex; }
	}

	static Callback Run(string function, JSONClass body)
	{
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		var cb = new Callback();
		Saga.Cloud.RunJavaCode(function, body, cb);
		Assert.Null(cb.Response ?? (object)cb.Error);
		UnityEngine.Host.Frame();
		return cb;
	}

	[Fact]
	public void BatchedModesComeBackOnALaterFrameSplitPerMode()
	{
		var modes = new JArray();
		foreach (var m in new[] { ALTEVEL.RequestMode.StatusBarInfo, ALTEVEL.RequestMode.PlayerInventory })
			modes.Add(new JSONClass { { "val", ((int)m).ToString() } });
		var input = new JSONClass { { "mode", modes }, { "pid", "p1" } };
		var reply = Run("requestUnityV1", new JSONClass { { "input", input } }).Response as JSONClass;
		Assert.Equal("hero", reply["1"]["name"].Value);
		Assert.True(reply["3"]["items"].Count > 0);
	}

	[Fact]
	public void UnknownPlayerFailsWithAnApp42Exception()
	{
		var cb = Run("requestBlacksmithLevelUp", new JSONClass { { "pid", "nobody" } });
		var ex = Assert.IsType<App42Exception>(cb.Error);
		Assert.NotEqual(913, ex.GetHttpErrorCode());
	}
}
