// Stand-in for the App42 PaaS SDK: the base of every service answer.
namespace com.shephertz.app42.paas.sdk.csharp
{
	public class App42Response
	{
		public int totalRecords;

		public bool IsResponseSuccess() { return true; }
		public int GetTotalRecords() { return totalRecords; }
	}
}
