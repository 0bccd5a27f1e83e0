// Told how a ResourseAsyncLoaderController's loading goes
public interface IResourceAsyncLoaderListener
{
    void OnStarted();
    void OnProgressChanged(float ratio);
    void OnFinished();
}
