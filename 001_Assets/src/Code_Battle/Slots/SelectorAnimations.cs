/// <summary>
/// The kinds of selector animation: none, a fade-out, or a fade-in-and-out.
/// </summary>
public enum SelectorAnimations
{
	None,
	FadeOut,
	FadeInOut
}
