// Stand-in for the App42 PaaS SDK user service: the project only imports its namespace.
namespace com.shephertz.app42.paas.sdk.csharp.user
{
	public class UserService
	{
	}
}
