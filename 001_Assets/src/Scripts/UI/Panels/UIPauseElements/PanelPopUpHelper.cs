/*
 * Base popup with a show and hide life cycle that PanelManager drives. show activates the object
 * at scale 0 with a transparent, non-interactive CanvasGroup, calls OnOpenned at once, and calls
 * OnShown from Update 0.25 s of unscaled time later. hide only fires the Animator trigger
 * OnClosing; hide2 then calls OnClosed, and the object is deactivated on the next Update.
 * Subclasses extend OnOpenned and OnClosed, and listeners subscribe through the delegate fields.
 */
using UnityEngine;

public class PanelPopUpHelper : MonoBehaviour {
	public string popUpId;

	bool closeOnNextFrame;

	/// <summary>
	/// Searches from the parent upward, so a manager on this object itself is skipped.
	/// </summary>
	public PanelManager findManager()
	{
		return transform.parent.GetComponentInParent<PanelManager>();
	}

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Goes through the manager so its stack and overlay stay in step.
	/// </summary>
	public void showDialog()
	{
		findManager().showDialog(popUpId);
	}

	public void hideDialog()
	{
		findManager().closeDialog(popUpId);
	}

	// Update is called once per frame
	public virtual void Update () {
		if (onOpennedStarted)
		{
			onOpennedTimeLeft -= Time.unscaledDeltaTime;
			if (onOpennedTimeLeft<=0)
			{
				onOpennedStarted = false;
				this.OnShown();
			}
		}
		if (closeOnNextFrame)
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void show()
	{
		// A popup reopened during its closing animation is deactivated first, so the reactivation
		// below starts it afresh.
		if (closing)
		{
			gameObject.SetActive(false);
			closing = false;
		}
		var target = gameObject.GetComponent<RectTransform>();
		if (target)
		{
			target.localScale = new Vector3(0,0,1);
		}
		var target2 = gameObject.GetComponent<CanvasGroup>();
		if (target2)
		{
			target2.alpha = 0;
			target2.interactable = false;
		}
		gameObject.SetActive(true);
		// Clears a deactivation pending from hide2, so the reopened popup stays visible.
		closeOnNextFrame = false;
		onOpennedStarted = true;
		onOpennedTimeLeft = 0.25f;

		this.OnOpenned();
	}

	public virtual void OnOpenned()
	{
		callPanelOnShown();
	}

	public virtual void OnShown()
	{
	}

	public virtual void OnClosed()
	{
		callPanelOnHidden();
	}

	public virtual void hide()
	{
		onOpennedStarted = false;
		closing = true;
		var animator = gameObject.GetComponent<Animator>();
		animator.SetTrigger("OnClosing");
	}

	protected void hide2()
	{
		onOpennedStarted = false;
		closing = false;
		OnClosed();
		closeOnNextFrame = true;
	}

	public PanelEventHandler OnPanelShown;

	public PanelEventHandler OnPanelHidden;

	[HideInInspector]
	public DialogResult PanelDialogResult;

	public PanelResultHandler OnPanelResult;

	public delegate void PanelEventHandler();

	public delegate void PanelResultHandler(DialogResult result);

	public virtual void callPanelOnShown()
	{
		// Each opening resets the stored result to None before listeners run.
		PanelDialogResult = DialogResult.None;
		if (OnPanelShown != null)
		{
			OnPanelShown();
		}
	}

	public virtual void callPanelOnHidden()
	{
		if (OnPanelHidden != null)
		{
			OnPanelHidden();
		}
	}

	public virtual void callPanelOnResult(DialogResult result)
	{
		GameConsole.Log ("Calling on result");
		// Stored before listeners run, so they can read PanelDialogResult too.
		PanelDialogResult = result;
		if (OnPanelResult!=null)
		{
			OnPanelResult(result);
		}
	}

	/// <summary>
	/// True from hide until hide2 or a new show.
	/// </summary>
	public bool closing;

	bool onOpennedStarted = false;

	float onOpennedTimeLeft;
}
