/*
 * Keeps the popups under one canvas and shows them one at a time by id. Each instance joins the
 * static managers list in Awake and leaves it on destroy, and the one marked isMain becomes main;
 * the static helpers fan a call out over all managers. Showing the first popup dims the screen
 * through the fader, sets Time.timeScale to scaleTo, pushes an input layer and pauses music.
 * Closing the last one undoes each of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelManager : MonoBehaviour
{
	public List<PanelPopUpHelper> panels;

	public FadeScreenAnimation fader;

	/// <summary>
	/// After a successful showDialog it holds only the popup just shown, since every earlier entry
	/// is popped first.
	/// </summary>
	public Stack<PanelPopUpHelper> stack = new Stack<PanelPopUpHelper>();

	public float fadeTo = 0.5f;

	public float scaleTo;

	public float fadeToTime = 0.5f;

	private float savedTimeScale = 1;

	public bool isMain = true;

	public static List<PanelManager> managers = new List<PanelManager>();

	public static PanelManager main = null;

	void Awake()
	{
		managers.Add(this);
		if(isMain)
		{
			main = this;
		}
		var canvas = GetComponent<Canvas>();
		if (canvas)
		{
			canvas.worldCamera = Camera.main;
		}
		// Passing true includes inactive children, so popups hidden at start are registered too.
		PanelPopUpHelper[] popUps = GetComponentsInChildren<PanelPopUpHelper>(true);
		foreach(PanelPopUpHelper popup in popUps)
		{
			registerPopUp(popup);
		}
	}

	/// <summary>
	/// Managers that have no popup with that id do nothing.
	/// </summary>
	public static void closeAllDialogs(string popupId)
	{
		foreach(PanelManager manager in managers)
		{
			manager.closeDialog(popupId);
		}
	}

	/// <summary>
	/// Stops at the first manager that has the id and returns its popup, even when showDialog
	/// declined to show it.
	/// </summary>
	public static PanelPopUpHelper showAllDialogs(string popupId)
	{
		foreach (PanelManager manager in managers)
		{
			PanelPopUpHelper panel = manager.showDialog(popupId);
			if (panel)
			{
				return panel;
			}
		}
		return null;
	}

	public static PanelPopUpHelper findAllDialogs(string popupId)
	{
		foreach (PanelManager manager in managers)
		{
			var panel = manager.findPopUp(popupId);
			if (panel)
			{
				return panel;
			}
		}
		return null;
	}

	void OnDestroy()
	{
		managers.Remove(this);
	}

	public void registerPopUp(PanelPopUpHelper popup)
	{
		if(!panels.Contains(popup))
		{
			panels.Add(popup);
		}
	}

	/// <summary>
	/// Pops every stacked popup, hides those still active and returns whether any were. With
	/// removeOverlay it also restores the time scale, the fade and the input layer.
	/// </summary>
	bool closeAllWindowsImmediate(bool removeOverlay)
	{
		bool value = false;
		if (stack.Count > 0)
		{
			while (stack.Count > 0)
			{
				var popUp = stack.Pop();
				if (popUp.gameObject.activeInHierarchy)
				{
					value = true;
					popUp.hide();
				}
			}
		}
		if (removeOverlay)
		{
			Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();
			startFadeTo(0, fadeToTime);
			InputLayers.Pop();
		}
		return value;
	}

	public PanelPopUpHelper showDialog(string popUpId)
	{
		PanelPopUpHelper popup = findPopUp(popUpId);
		if (popup)
		{
			if (popup.gameObject.activeInHierarchy)
			{
				Debug.LogError("This window is allready (still) openned!!!");
			}
			else
			{
				if (!stack.Contains(popup))
				{
					if(isMain)
						SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "popup_open");
					// A new popup replaces the top one only when that top is a PanelDialog with
					// canAutoClose. Otherwise the request is ignored, and the popup is still
					// returned.
					if (stack.Count == 0 || (stack.Count > 0 && ((stack.Peek() is PanelDialog) && (stack.Peek() as PanelDialog).canAutoClose)))
					{
						bool value = closeAllWindowsImmediate(false);
						// The fader and then the popup move to the end of the sibling list, so the
						// popup draws above the dimming and the dimming above everything else.
						fader.transform.SetAsLastSibling();
						popup.transform.SetAsLastSibling();
						popup.show();
						// The stack is always empty here, so the overlay is set up only when no
						// active popup was just closed. Swapping one dialog for another keeps the
						// existing overlay.
						if (stack.Count == 0 && !value)
						{
							Time.timeScale = scaleTo;
							startFadeTo(fadeTo, fadeToTime);
							InputLayers.Push("popupMgr");
							BackgroundMusic.SetState(BackgroundMusic.STATE.OTHERS_PAUSE);
						}
						stack.Push(popup);
					}
				}
				else
				{
					Debug.LogError("This window is allready in stack!");
				}
			}
		}
		return popup;
	}

	public void closeDialog(string popUpId)
	{
		PanelPopUpHelper popup = findPopUp(popUpId);
		if (popup)
		{
			popup.hide();
			if (isMain)
				SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "popup_close");
			// The top entry is popped whichever popup was closed. When the stack becomes empty the
			// pause state is undone, with the time scale read from PlayerInfo.
			if (stack.Count > 0)
			{
				var popUp = stack.Pop();
				if (stack.Count == 0)
				{
					Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();
					startFadeTo(0, fadeToTime);
					InputLayers.Pop();
					BackgroundMusic.SetState(BackgroundMusic.STATE.OTHERS_UNPAUSE);
				}
			}
		}
	}

	/// <summary>
	/// Linear scan that returns the first match, or null.
	/// </summary>
	public PanelPopUpHelper findPopUp(string popupId)
	{
		foreach(PanelPopUpHelper panel in panels)
		{
			if(panel.popUpId == popupId)
			{
				return panel;
			}
		}
		return null;
	}

	/// <summary>
	/// Void wrapper, so the call can be wired from a UI event.
	/// </summary>
	public void uiShowDialog(string popUpId)
	{
		showDialog(popUpId);
	}

	/// <summary>
	/// Does nothing when no fader is assigned.
	/// </summary>
	public void startFadeFromTo(float fromValue, float newValue, float dt, FadeScreenAnimation.OverlayFadeCallback onstarted = null, FadeScreenAnimation.OverlayFadeCallback onfinished = null)
	{
		if (fader)
		{
			fader.startFadeFromTo(fromValue, newValue, dt, onstarted, onfinished, "tag");
		}
	}

	public void startFadeTo(float newValue, float dt, FadeScreenAnimation.OverlayFadeCallback onstarted = null, FadeScreenAnimation.OverlayFadeCallback onfinished = null)
	{
		if (fader)
		{
			fader.startFadeTo(newValue, dt, onstarted, onfinished, "tag");
		}
	}
}
