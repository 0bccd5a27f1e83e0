// Stand-in for the App42 SDK's transport: a call is queued and its answer is handed to the
// callback at the start of a later frame (UnityEngine.Host.BeforeFrame), as over a network.
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;

namespace App42
{
	public static class Network
	{
		static List<System.Action> pending = new List<System.Action>();
		static bool hooked;

		/// <summary>Queues a call: on the next frame <paramref name="answer"/> runs and its result or
		/// App42Exception goes to the callback.</summary>
		public static void Send(Func<object> answer, App42CallBack callBack)
		{
			if (!hooked)
			{
				UnityEngine.Host.BeforeFrame += Deliver;
				hooked = true;
			}
			pending.Add(() =>
			{
				object response;
				try { response = answer(); }
				catch (Exception ex) { if (callBack != null) callBack.OnException(ex); return; }
				if (callBack != null) callBack.OnSuccess(response);
			});
		}

		static void Deliver()
		{
			if (pending.Count == 0) return;
			var now = pending;
			pending = new List<System.Action>();
			foreach (var call in now)
				call();
		}
	}
}
