/// <summary>
/// Callback that receives the SagaRequest when it starts.
/// </summary>
public delegate void RequestStartedDelegate(SagaRequest request);
