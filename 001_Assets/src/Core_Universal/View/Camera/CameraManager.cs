using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager self;

    // the camera drawn over every chamber: full-screen animations are parented to it
    public GameObject overAll;

    void Awake()
    {
        self = this;
    }

    void OnDestroy()
    {
        self = null;
    }
}
