/*
 * The delegate type for handlers that take a UnifiedRequest.Output.
 */
namespace ALTEVEL
{
	public delegate void voidOutput(UnifiedRequest.Output output);
}
