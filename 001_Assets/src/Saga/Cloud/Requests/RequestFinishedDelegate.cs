/// <summary>
/// Callback that receives the SagaRequest once it has finished.
/// </summary>
public delegate void RequestFinishedDelegate(SagaRequest request);
