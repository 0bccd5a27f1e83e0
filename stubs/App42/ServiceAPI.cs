// Stand-in for the App42 PaaS SDK: the entry point that builds the services. The keys are kept
// as settings; the services it builds talk to the in-process replacements (stubs/App42, stubs/GameServer).
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using com.shephertz.app42.paas.sdk.csharp.timer;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public class ServiceAPI
	{
		public string apiKey;
		public string secretKey;

		public ServiceAPI(string apiKey, string secretKey)
		{
			this.apiKey = apiKey;
			this.secretKey = secretKey;
		}

		public StorageService BuildStorageService() { return new StorageService(apiKey, secretKey); }
		public CustomCodeService BuildCustomCodeService() { return new CustomCodeService(apiKey, secretKey); }
		public TimerService BuildTimerService() { return new TimerService(apiKey, secretKey); }
	}
}
