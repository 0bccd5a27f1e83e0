/*
 * Turns a press-and-hold on this GameObject into a timed charge and reports its progress to
 * IChargeHandler components on the same GameObject through ExecuteEvents. OnPointerDown resets the
 * state and sets pushed. Update then counts unscaled time through a delay phase, raises started,
 * and counts again up to timeCharge, reporting a 0..1 fraction every frame and raising ended when
 * the time is exceeded. Releasing after the delay but before completion cancels the charge, while
 * releasing during the delay raises nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonChargeHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    public float timeDelay = 0.5f;
    public float timeCharge = 1f;

    [HideInInspector]
    public bool chargeCanceled = false;
    [HideInInspector]
    public bool charged = false;
    [HideInInspector]
    public bool pushed = false;
    [HideInInspector]
    public float timeChargeElapsed = 1;

    [HideInInspector]
    public bool isDelaying = true;

    void Start() {
        timeChargeElapsed = 0;
        isDelaying = true;
        chargeCanceled = false;
        charged = false;
        pushed = false;
    }

    private void callChargeStarted() {
        ExecuteEvents.Execute<IChargeHandler>(gameObject, null, (x, y) => x.OnChargeStarted());
    }

    private void callChargeEnded() {
        ExecuteEvents.Execute<IChargeHandler>(gameObject, null, (x, y) => x.OnChargeEnded());
    }

    private void callChargeUpdated(float k) {
        ExecuteEvents.Execute<IChargeHandler>(gameObject, null, (x, y) => x.OnChargeUpdated(k));
    }

    private void callChargeCanceled() {
        ExecuteEvents.Execute<IChargeHandler>(gameObject, null, (x, y) => x.OnChargeCanceled());
    }


    /// <summary>
    /// Unscaled time keeps the charge running while Time.timeScale is zero. With the defaults
    /// (delay 0.5, charge 1), started fires just after 0.5 s held and ended just after about 1.5 s
    /// held.
    /// </summary>
    void Update() {
        if (pushed) {
            if (isDelaying) {
                timeChargeElapsed += Time.unscaledDeltaTime;
                if (timeChargeElapsed > timeDelay) {
                    timeChargeElapsed = 0f;
                    isDelaying = false;
                    callChargeStarted();
                }
            } else {
                bool process = (!charged) && (!chargeCanceled);

                if (process) {
                    timeChargeElapsed += Time.unscaledDeltaTime;
                    // On the final frame elapsed can pass timeCharge, so the clamp makes the last
                    // reported value exactly 1 before ended fires.
                    callChargeUpdated(Mathf.Clamp01(timeChargeElapsed / timeCharge));

                    if (timeChargeElapsed > timeCharge) {
                        timeChargeElapsed = 0f;
                        process = false;
                        charged = true;
                        callChargeEnded();
                    }
                }
            }

        }

    }

    public void OnPointerDown(PointerEventData eventData) {
        timeChargeElapsed = 0;
        isDelaying = true;
        chargeCanceled = false;
        charged = false;
        pushed = true;
    }

    /// <summary>
    /// A release during the delay leaves isDelaying true, so no cancel event fires. After a
    /// completed or already canceled charge, nothing fires either.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        pushed = false;
        if (!chargeCanceled && !charged && !isDelaying)
            cancelCharge();
    }

    public void OnDrag(PointerEventData eventData) {

    }

    /// <summary>
    /// Public so other code can abort a charge. Clearing pushed stops Update from processing, and
    /// the flags stay this way until the next OnPointerDown resets them.
    /// </summary>
    public void cancelCharge() {
        isDelaying = true;
        pushed = false;
        chargeCanceled = true;
        callChargeCanceled();
    }



}
