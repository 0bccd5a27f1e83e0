// Stand-in for the App42 PaaS SDK custom code service: RunJavaCode hands the call to the
// game server stand-in (stubs/GameServer) and answers on a later frame with its JSON reply.
using SimpleJSON;

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
	public class CustomCodeService
	{
		public void RunJavaCode(string name, JSONClass jsonBody, App42CallBack callBack)
		{
			string body = jsonBody == null ? null : jsonBody.ToString();
			App42.Network.Send(() => JSON.Parse(GameServer.Server.Run(name, body)), callBack);
		}
	}
}
