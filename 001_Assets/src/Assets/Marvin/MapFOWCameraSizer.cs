using UnityEngine;

public class MapFOWCameraSizer : MonoBehaviour {

    public Camera cameraFog;
    private Camera cam;
    public float orthoDiffSize = 1.0f;

	// Use this for initialization
	void Start ()
    {
       cam = this.GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
        float cSize = cam.orthographicSize;
        float fSize = cameraFog.orthographicSize + orthoDiffSize;
        if (fSize != cSize) { cameraFog.orthographicSize = cSize - orthoDiffSize; } 
	}
}
