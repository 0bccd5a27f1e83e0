/*
 * Shared delegate shapes: no-argument, bool-returning, string, int and completion-callback
 * handlers.
 */
namespace ALTEVEL
{
	public delegate void voidEmpty();
	public delegate bool boolDel();
	public delegate void voidString(string s);
	public delegate void voidInt(int i);
	public delegate void voidVoidEmpty(voidEmpty finalize);
}
