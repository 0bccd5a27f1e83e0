// Stand-in for the App42 PaaS SDK timer service: the server's clock is this machine's UTC clock.
namespace com.shephertz.app42.paas.sdk.csharp.timer
{
	public class TimerService
	{
		public void GetCurrentTime(App42CallBack callBack)
		{
			App42.Network.Send(() => new Timer { currentTime = System.DateTime.UtcNow }, callBack);
		}
	}
}
