// Stand-in for the game's server code behind App42 custom code (requestUnityV1 and the
// requestXxx functions). It answers from its data set (GameServer/data) and the App42
// document store, in the shape the client reads.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp;

namespace GameServer
{
	public static partial class Server
	{
		/// <summary>Runs the named function on the JSON body and gives back the JSON reply.</summary>
		public static string Run(string name, string body)
		{
			Func<JObject, JToken> function;
			if (!Functions.TryGetValue(name, out function))
				throw new App42Exception("Custom code '" + name + "' not found", 404, 1401);
			JObject input = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
			return function(input).ToString(Newtonsoft.Json.Formatting.None);
		}

		static readonly Dictionary<string, Func<JObject, JToken>> Functions = new Dictionary<string, Func<JObject, JToken>>();
	}
}
