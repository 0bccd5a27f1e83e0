// Stand-in for the App42 PaaS SDK: the entry point that builds the services. The keys are not
// needed: the services it builds talk to the in-process replacements (stubs/App42, stubs/GameServer).
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using com.shephertz.app42.paas.sdk.csharp.timer;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public class ServiceAPI
	{
		public ServiceAPI(string apiKey, string secretKey) { }

		public StorageService BuildStorageService() { return new StorageService(); }
		public CustomCodeService BuildCustomCodeService() { return new CustomCodeService(); }
		public TimerService BuildTimerService() { return new TimerService(); }
	}
}
