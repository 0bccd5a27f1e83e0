/*
 * A sprite button that shows its pushed sprite while a touch is down and fires OnPushed when the
 * touch ends, as long as it is active. The inactive state greys the normal sprite and ignores
 * touches. Leaving the inactive state plays a short pop-up animation.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class ButtonPushable : MonoBehaviour {
	public Sprite normal;
	public Sprite pushed;

	public SpriteRenderer spriteRenderer;
	public TextMesh textMesh;

	[HideInInspector]
	public ButtonState state = ButtonState.Normal;

	public enum ButtonState {
		Normal = 0,
		Pushed,
		Inactive,
	}

	public bool active = true;

	void Start() {
		init();	
	}
	
	public virtual void init() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		setStateNormal();
	}
	
	public virtual void setStateInactive() {
		if (state != ButtonState.Inactive) {
			spriteRenderer.sprite = normal;
			spriteRenderer.color = Color.gray;
		}
		state = ButtonState.Inactive;
		active = false;
	}
	
	public virtual void setStateNormal() {
		spriteRenderer.sprite = normal;
		spriteRenderer.color = Color.white;
		// The pop-up plays only when leaving Inactive, marking the button as available again.
		if (state == ButtonState.Inactive) {
			PopUpAnimation.CreateOrAdd(gameObject, 0.25f, false);
		}
		state = ButtonState.Normal;
		active = true;
	}
	
	public virtual void setStatePushed() {
		spriteRenderer.sprite = pushed;
		spriteRenderer.color = Color.white;
		if (state == ButtonState.Inactive) {
			PopUpAnimation.CreateOrAdd(gameObject, 0.25f, false);
		}
		state = ButtonState.Pushed;
		active = true;
	}

	void OnTouchBegan(Vector2 position) {
		if (active) {
			setStatePushed();
		}
	}
	
	void OnTouchEnded(Vector2 position) {
		// Only the active flag at release time matters, so OnPushed fires after the sprite returns
		// to normal.
		if (active) {
			setStateNormal();
			OnPushed();
		}
	}
	
	public virtual void OnPushed() {
	}
}
