// Stand-in for the App42 PaaS SDK: the exception a failed call hands to App42CallBack.OnException.
namespace com.shephertz.app42.paas.sdk.csharp
{
	public class App42Exception : System.Exception
	{
		int httpErrorCode;
		int appErrorCode;

		public App42Exception(string message, int httpErrorCode, int appErrorCode) : base(message)
		{
			this.httpErrorCode = httpErrorCode;
			this.appErrorCode = appErrorCode;
		}

		public int GetHttpErrorCode() { return httpErrorCode; }
		public int GetAppErrorCode() { return appErrorCode; }
	}
}
