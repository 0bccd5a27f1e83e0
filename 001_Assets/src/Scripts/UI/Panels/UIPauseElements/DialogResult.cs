/// <summary>
/// A dialog's outcome: none, confirmed (Ok) or cancelled.
/// </summary>
public enum DialogResult
{
	None,
	Ok,
	Cancel
}
