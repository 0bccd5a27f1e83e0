// Stand-in for the App42 PaaS SDK log service: the project only keeps a field of this type.
namespace com.shephertz.app42.paas.sdk.csharp.log
{
	public class LogService
	{
	}
}
