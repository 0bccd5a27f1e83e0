// The balance sheet now comes with the unified request (RequestMode.Balance); the boot graph's
// RequestBalance node still names this request class.
public class RequestBalance : SagaRequest
{
}
