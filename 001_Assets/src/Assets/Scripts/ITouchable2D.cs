/*
 * Base component for touchable 2D objects that carry a Collider2D. init registers the object with
 * the Input2D singleton when one exists. Without Input2D, the object's own Update calls update,
 * which polls Input touches. update runs only while the layer given by Layer is active in
 * InputLayers, turns the touch phase into calls to the virtual began, moved and ended hooks that
 * subclasses override, and tracks Focused. The object unregisters itself from Input2D when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof (Collider2D))]
public partial class ITouchable2D : MonoBehaviour {
    public TouchableLayers Layer = 0;

    public GameObject receiver;

    public bool processMultitouch = false;

    protected bool mb_pressed;
    protected Vector2 mb_pressed_vector;
    protected Vector3 mb_delta;

    protected Vector3 lastTouchPosition;
    protected int touchId;

    public int priority = -1;
    public bool consume = true;

    public bool Focused = false;
    /// <summary>
    /// Z distance from the main camera to this object. For example, an object at z 0 with the
    /// camera at z -10 gives 10.
    /// </summary>
    public float CameraZ {
        get {
            float localZ = transform.position.z;
            float camZ = UnityEngine.Camera.main.transform.position.z;
            return localZ - camZ;
        }
    }

    /// <summary>
    /// Reads and writes the shared flag for this object's layer, so setting it changes every
    /// touchable on the same layer.
    /// </summary>
    public bool Active {
        get {
            return InputLayers.getLayerActivity((int)Layer);
        }
        set {
            InputLayers.setLayerActivity((int)Layer, value);
        }
    }

    void Start() {
        init();
    }

    /// <summary>
    /// Without a collider the component disables itself, so Unity stops calling its Update.
    /// receiver defaults to this GameObject when unset.
    /// </summary>
    public virtual void init() {
        Collider2D collider = GetComponent<Collider2D>();
        if (collider == null) {
            enabled = false;
        }
        if (receiver == null) {
            receiver = gameObject;
        }

        if (Input2D.Instance != null) {
            Input2D.Instance.registerTouchable(this);
        }
    }

    public virtual void resetStates() {
        Focused = false;
        mb_pressed = false;
    }

    /// <summary>
    /// Self-polling happens only when no Input2D instance exists.
    /// </summary>
    void Update() {
        if (Input2D.Instance == null) {
            update();
        }
    }

    void OnDestroy() {
        if (Input2D.Instance != null) {
            Input2D.Instance.unregisterTouchable(this);
        }
    }

    public virtual void update() {
        if (Active) {
            Vector2 p = Vector2.zero;
            TouchPhase phase = TouchPhase.Canceled;

            bool validTouch = UpdateMobileTouches(ref p, ref phase);

            if (validTouch) {
                if (phase == TouchPhase.Began) {
                    onTouchPhaseBegan(p); 
                    // Focused takes the value of consume when a touch begins and is cleared when
                    // it ends. Moved leaves it unchanged.
                    Focused = consume; 
                } else if (phase == TouchPhase.Moved) {
                    onTouchPhaseMoved(p); 
                } else if (phase == TouchPhase.Ended) {
                    onTouchPhaseEnded(p); 
                    Focused = false;
                }
            }
        }
    }

    /// <summary>
    /// Each touch is tried in turn only when there are two or more touches and processMultitouch is
    /// set, stopping at the first one GetTouch_Mobile accepts. Otherwise only a single touch is
    /// checked, so two touches with processMultitouch false return false.
    /// </summary>
    protected bool UpdateMobileTouches(ref Vector2 p, ref TouchPhase phase) {
        if (Input.touchCount > 1 && processMultitouch) {
            if (Input.touchCount > 0) {
                foreach (Touch t in Input.touches) {
                    if (GetTouch_Mobile(ref p, ref phase, t)) {
                        return true;
                    }
                }
            }
        } else if (Input.touchCount == 1 && GetTouch_Mobile(ref p, ref phase, Input.GetTouch(0))) {
            return true;
        }
        return false;
    }

    private bool checkPointerContainsAnyUIElement() {
        return EventSystem.current.IsPointerOverGameObject();
    }



    public virtual void onTouchPhaseBegan(Vector2 p) {

    }
    public virtual void onTouchPhaseMoved(Vector2 p) {

    }
    public virtual void onTouchPhaseEnded(Vector2 p) {

    }
    public virtual void onInputLost() {
    }
}
