// Stand-in for the App42 PaaS SDK (com.shephertz.app42.paas.sdk.csharp): the callback interface.
namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(System.Exception ex);
	}
}
