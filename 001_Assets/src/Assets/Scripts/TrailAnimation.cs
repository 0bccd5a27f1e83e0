/*
 * Flies its object from one point to another along a cubic Bézier curve bent by a random control
 * point, with smoothstep easing over a set time. startAnimation picks the curve and a random
 * starting rotation, then builds the BezierPathRaw or reuses the existing one. Update samples the
 * path each frame until the end, then can remove the component. The static helpers are exponential
 * ease curves.
 */
using UnityEngine;

public class TrailAnimation : MonoBehaviour {

	private float timeElapsed = 0;
	[HideInInspector]
	public float timeTotal = 0.5f;
	public bool autoRemove = false;

	private bool animating = false;
	private Vector3 p0;
	private Vector3 p1;

	public float targetAngle = 0;
	public float startAngle = 0;
	private BezierPathRaw path;

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Splits t at the midpoint between start and end. The first half rises exponentially toward
	/// center, and the second half decays into end. With n=10 and t=0.25, the weight toward center
	/// is 2^-5 ≈ 0.03; t=0.5 lands exactly on center.
	/// </summary>
	public static float fExpLerpOut(float start,float end,float n, float t)
	{
		float center = ( start + end ) / 2;
		t*=2;
		if ( t < 1 ) return Mathf.Lerp(start, center, Mathf.Pow(2,n*(t-1)));
		t--;
		return Mathf.Lerp (center, end, -Mathf.Pow (2, -n * t) + 1);
	}

	/// <summary>
	/// The same two-part curve applied to vectors.
	/// </summary>
	public static Vector3 v3ExpLerpOut(Vector3 start,Vector3 end,float n, float t)
	{
		Vector3 center = ( start + end ) / 2;
		t*=2;
		if ( t < 1 ) return Vector3.Lerp(start, center, Mathf.Pow(2,n*(t-1)));
		t--;
		return Vector3.Lerp (center, end, -Mathf.Pow (2, -n * t) + 1);
	}

	/// <summary>
	/// Pure exponential ease-in with weight 2^(n(t-1)), exactly 1 at t=1.
	/// </summary>
	public static Vector3 v3ExpLerpIn(Vector3 start,Vector3 end,float n, float t) {
		return Vector3.Lerp(start, end, Mathf.Pow(2,n*(t-1)));
	}

	// Update is called once per frame
	void Update () {
		if(animating) {
			timeElapsed += Time.deltaTime;

			float par = Mathf.Clamp01(Mathf.SmoothStep(0f, 1f, timeElapsed/timeTotal));		
			
			transform.position = path.CalculateBezierPoint(0, par);


			if(par == 1) {
				animating = false;
				timeElapsed = 0;
				
				if(autoRemove) {
					Destroy(this);
				}
			}
		}
	}
	
	public void startAnimation(Vector3 a, Vector3 b, float time, bool remove = false) {
		timeElapsed = 0;
		timeTotal = time;
		autoRemove = remove;
		animating = true;
		
		p0 = a;
		p1 = b;

		Vector3 direction = (p1 - p0).normalized;

		float maxRad = Mathf.PI / 2;

		targetAngle = Mathf.Atan2(direction.y, direction.x);
		// The starting angle falls within ±90° of the travel direction. It only sets the initial z
		// rotation; Update never rotates the object.
		startAngle = targetAngle + Random.Range(-maxRad, maxRad);

		transform.eulerAngles = new Vector3(
			transform.eulerAngles.x,
			transform.eulerAngles.y,
			startAngle * Mathf.Rad2Deg);
			
		// mid and cp are 2D, so the control point has no z. It lies within a third of the distance
		// around the midpoint, so a 6-unit move bends by at most 2 units.
		Vector2 mid = (p0 + p1) / 2;
		float dist = Vector2.Distance(p0, p1) / 3f;

		Vector2 cp = mid + Random.insideUnitCircle * dist;

		if(path == null) {
			path = new BezierPathRaw();
		}
		// Passing the same control point twice gives a curve with a single bend.
		path.setSpline(p0, cp, cp, p1); 
	}
	
	public static TrailAnimation CreateOrAdd(GameObject go, Vector3 a, Vector3 b, float time, bool remove = false) {
		TrailAnimation anim = go.GetComponent<TrailAnimation>();
		if(anim == null) {
			anim = go.AddComponent<TrailAnimation>();
		}
		
		anim.startAnimation(a, b, time, remove);
		
		return anim;
	}
	
	public static TrailAnimation CreateOrAdd(GameObject go, Vector3 b, float time, bool remove = false) {
		TrailAnimation anim = go.GetComponent<TrailAnimation>();
		if(anim == null) {
			anim = go.AddComponent<TrailAnimation>();
		}
		// This overload starts from the object's current position.
		Vector3 a = anim.transform.position;
		anim.startAnimation(a, b, time, remove);
		
		return anim;
	}
	
}
