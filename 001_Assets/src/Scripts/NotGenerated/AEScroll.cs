/*
 * Pages a camera along x when XorYAxis is true and along y otherwise. While the mouse is held, the
 * camera follows the drag. On release it snaps to the current page or a neighbour through an eased
 * coroutine, which blocks dragging until it ends and then reports the page through
 * del_OnChangePage. tk2d UI input stays off while the camera is away from its page position.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class AEScrollPager : MonoBehaviour {

	public bool XorYAxis;
	public float origin;
	public float pageSize;
	public bool pageSizeFitScreen;
	public int pageCount;
	public int currentPage;
	public float movePageThreshold = 1.0f;

	public delegate void voidInt(int i);
	public voidInt del_OnChangePage;
	Transform trans;
	Camera cam;
	Vector2 lastPos;
	bool inTrans;
	Vector2 utoP;
	
	void Awake(){
		trans = transform;
		cam = GetComponent<Camera>();
		var worldSize = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - cam.ScreenToWorldPoint(Vector3.zero);
		if (pageSizeFitScreen) {
			pageSize = XorYAxis ? worldSize.x : worldSize.y;
		}
		// Gives world units per screen pixel on each axis. For example, a view 10 units wide on a
		// 1000-pixel screen gives 0.01, so a 50-pixel drag moves the camera 0.5 units.
		utoP = new Vector2(worldSize.x/Screen.width, worldSize.y/Screen.height);
		trans.localPosition = getPositionByPage(currentPage);
	}
	
	void Update(){
		if (!inTrans) {
			if (Input.GetMouseButtonDown (0)) {
				lastPos = Input.mousePosition;
			} else if (Input.GetMouseButton (0)) {
				Vector2 pos = Input.mousePosition;
				Vector2 delta = pos - lastPos;
				lastPos = pos;
				set_pos (delta);
			} else if (Input.GetMouseButtonUp (0)) {
				int page = getPageByPosition (trans.localPosition);
				SetCurrentPage (page, true);
			}
		}
		toogle_active_input ();
	}
	
	void set_pos(Vector2 delta){
		Vector3 pos = trans.localPosition;
		if (XorYAxis) {
			// The camera moves against the drag and stays between the first and last page
			// positions.
			pos.x = Mathf.Clamp(pos.x - delta.x * utoP.x,  origin, origin + pageSize*(pageCount - 1));
		} else {
			pos.y = Mathf.Clamp(pos.y - delta.y*utoP.y, origin, origin + pageSize*(pageCount - 1));
		}
		trans.localPosition = pos;
	}
	
	void toogle_active_input(){
		// Input turns off once the camera is more than half the threshold away from its page
		// position, and back on once it is closer.
		if (Vector3.Distance (getPositionByPage (currentPage), trans.localPosition) > movePageThreshold * 0.5f && tk2dUIManager.Instance.InputEnabled) {
			tk2dUIManager.Instance.InputEnabled = false;
		} else if (Vector3.Distance (getPositionByPage (currentPage), trans.localPosition) < movePageThreshold * 0.5f && !tk2dUIManager.Instance.InputEnabled) {
			tk2dUIManager.Instance.InputEnabled = true;
		}
	}

	Vector3 getPositionByPage(int page){
		if (XorYAxis) {
			Vector3 pos = trans.localPosition;
			pos.x = origin + page * pageSize;
			return pos;
		} else {
			Vector3 pos = trans.localPosition;
			pos.y = origin + page * pageSize;
			return pos;
		}
	}

	/// <summary>
	/// Moves at most one page. With origin 0, pageSize 10, currentPage 2 and threshold 1, a
	/// position of 21.5 gives page 3 and 20.8 gives page 2.
	/// </summary>
	int getPageByPosition(Vector3 pos){
		float cur = origin + currentPage * pageSize;
		if (XorYAxis) {
			if (pos.x - cur < -movePageThreshold) {
				return currentPage - 1;
			} else if (pos.x - cur > movePageThreshold) {
				return currentPage + 1;
			}
			return currentPage;
		} else {
			if (pos.y - cur < -movePageThreshold) {
				return currentPage - 1;
			} else if (pos.y - cur > movePageThreshold) {
				return currentPage + 1;
			}
			return currentPage;
		}
	}

	public void SetCurrentPage(int page, bool animated = true){
		// Does nothing, not even the callback, if the camera is already at the target.
		if (trans.localPosition != getPositionByPage (page)) {
			if (animated) {
				inTrans = true;
				StartCoroutine (coGo (page));
			} else {
				trans.localPosition = getPositionByPage (page);
				currentPage = page;
				if (del_OnChangePage != null) {
					del_OnChangePage (currentPage);
				}
			}
		}
	}

	IEnumerator coGo(int pos){
		var current = trans.localPosition;
		var target = getPositionByPage(pos);
		var step = 0f;
		// The move takes about distance / (1.75 × pageSize) seconds: about 0.57 s for a full page,
		// and at least 0.1 s.
		float speed = Mathf.Clamp(1.75f * (pageSize / Vector3.Distance (current, target)), 0f, 10f);
		while (step != 1) {
			step = Mathf.Clamp01(step + (Time.deltaTime * speed));
			trans.localPosition = Vector3.Lerp(current, target, Mathf.SmoothStep(0f, 1f, step));
			yield return new WaitForEndOfFrame();
		}
		currentPage = pos;
		inTrans = false;
		if (del_OnChangePage != null) {
			del_OnChangePage (currentPage);
		}
	}
}
