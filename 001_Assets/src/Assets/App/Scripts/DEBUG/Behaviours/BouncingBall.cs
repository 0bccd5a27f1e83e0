/*
 * Pushes the rigidbody fetched in Start with instant velocity changes of moveSpeed while the WASD
 * keys are held.
 */
using UnityEngine;

using ALTEVEL;

public class BouncingBall : MonoBehaviour {

    Rigidbody rb;
    public float jumpPower = 1;
    public float moveSpeed = 1;

	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {

        // Runs every rendered frame, so the added speed grows with frame rate; A takes precedence
        // over D, and W over S.
        if (Input.GetKey(KeyCode.A)) rb.AddForce(Vector3.left*moveSpeed, ForceMode.VelocityChange);
        else if (Input.GetKey(KeyCode.D)) rb.AddForce(Vector3.right*moveSpeed, ForceMode.VelocityChange);
        if (Input.GetKey(KeyCode.W)) rb.AddForce(Vector3.forward*moveSpeed, ForceMode.VelocityChange);
        else if (Input.GetKey(KeyCode.S)) rb.AddForce(Vector3.back*moveSpeed, ForceMode.VelocityChange);

	}
}
