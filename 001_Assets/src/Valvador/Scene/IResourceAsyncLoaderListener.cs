/// <summary>
/// A listener told when a load starts, as its progress changes, and when it ends.
/// </summary>
public interface IResourceAsyncLoaderListener
{
	void OnStarted();
	void OnProgressChanged(float ratio);
	void OnFinished();
}
