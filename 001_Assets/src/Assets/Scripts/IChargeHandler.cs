using UnityEngine.EventSystems;

// Receives the charge of a held button (ButtonChargeHelper)
public interface IChargeHandler : IEventSystemHandler {
    /// <summary>
    /// The interface extends IEventSystemHandler, so ExecuteEvents can deliver these calls.
    /// </summary>
    void OnChargeStarted();
    void OnChargeUpdated(float k);
    void OnChargeEnded();
    void OnChargeCanceled();
}
