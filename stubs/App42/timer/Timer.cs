// Stand-in for the App42 PaaS SDK: the answer of TimerService.GetCurrentTime.
namespace com.shephertz.app42.paas.sdk.csharp.timer
{
	public class Timer : App42Response
	{
		public System.DateTime currentTime;

		public System.DateTime GetCurrentTime() { return currentTime; }
	}
}
