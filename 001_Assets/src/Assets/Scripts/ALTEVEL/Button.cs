/*
 * Turns a tk2dUIItem's down, up, release and click events into button behaviour: a pressed sprite
 * and scale, tinting of fadeChildren, and a choice between single, double and long click. Awake
 * registers the button in a shared static list, subscribes to the item's events, and records the
 * normal sprite and each fade child's starting color; OnDestroy undoes the registration and the
 * subscriptions. The press handlers feed ChooseClickTypeAndPerform, which either starts timing
 * coroutines or calls the virtual click hooks, each of which calls its delegate and plays
 * clickSound. Every event handler returns at once while R.InputEnabled is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ALTEVEL
{
	[RequireComponent(typeof(tk2dUIItem))]
	public class Button : MonoBehaviour
	{
		public Sprite
			spriteClicked,
			spriteHighlighted,
			spriteDisabled;

		public string
			tk2dSpriteClicked,
			tk2dSpriteHighlighted,
			tk2dSpriteDisabled;

		public Vector3
			scaleNormal = Vector3.one,
			scaleClicked = Vector3.one * 0.95f;

		public bool
			clickOnDown,
			allowDoubleClick,
			allowLongClick;

		public Color
			downColor = new Color(1, 1, 1, 0.7f),
			disabledColor = new Color(1, 1, 1, 0.7f);

		public GameObject[] fadeChildren;

		public string clickSound = "tap_btn";

		public Action
			del_OnClick,
			del_OnDoubleClick,
			del_OnLongClick;

		protected SpriteRenderer rend;
		protected tk2dBaseSprite rend2;
		protected Transform trans;

		/// <summary>
		/// Holds every Button whose Awake has run and that has not been destroyed; both
		/// ToogleEnabledAllBut overloads walk this list.
		/// </summary>
		static List<Button> bts = new List<Button>();
		tk2dUIItem _uiItem;
		Sprite spriteNormal;
		string tk2dSpriteNormal;

		[HideInInspector][SerializeField] Sprite defaultSprite;
		[HideInInspector][SerializeField] protected string defaulttk2dSprite;
		[SerializeField] bool _active = true;
		[SerializeField] bool _highlighted;

		Color[] fadeChildrenIniColor;
		bool isPressedDown;
		bool longClickPerformed;
		bool waitForClickInDoubleClick;
		/// <summary>
		/// Seconds used both as the hold time for a long click and as the window for the second
		/// click of a double click.
		/// </summary>
		readonly float pressDelay = 0.2f;

		#region getter/setter
		[HideInInspector]
		public tk2dUIItem uiItem
		{
			// Adds a tk2dUIItem when none is found, so the getter returns an item even before
			// Awake.
			get
			{
				if (_uiItem == null) _uiItem = GetComponent<tk2dUIItem>();
				if (_uiItem == null) _uiItem = gameObject.AddComponent<tk2dUIItem>();
				return _uiItem;
			}
			private set
			{
				_uiItem = value;
			}
		}

		public bool Active
		{
			// The collider's enabled flag is the source of truth, since disabling the collider is
			// what stops input; _active is reported only when there is neither a 3D nor a 2D
			// collider.
			get
			{
				if (GetComponent<Collider>() != null)		// depends if need BoxCollider, MeshCollider, etc..
				{
					return GetComponent<Collider>().enabled;
				}
				else if (GetComponent<Collider2D>() != null) // also can be eg. PolygonCollider2D
				{
					return GetComponent<Collider2D>().enabled;
				}
				else
				{
					Utils.print("WARNING: button has no collider!"); //we dont want wrong logic to passed by us silently
					return _active;
				}
			}
			set
			{
				// Activating a highlighted button is ignored. Deactivating clears the highlight
				// first, because the Highlighted setter does nothing once Active is false.
				if (value && Highlighted) return;
				if (!value && Highlighted) Highlighted = false;

				_active = value;
				OnToogleActive(value);
				if (GetComponent<Collider>() != null)		// depends if need BoxCollider, MeshCollider, etc..
				{
					GetComponent<Collider>().enabled = value;
				}
				else if (GetComponent<Collider2D>() != null) // also can be eg. PolygonCollider2D
				{
					GetComponent<Collider2D>().enabled = value;
				}
				else
				{
					Utils.print("WARNING: button has no collider!"); //we dont want wrong logic to passed by us silently
				}
			}
		}

		public bool Highlighted
		{ //Подсвеченность кнопки
			get { return _highlighted; }
			set
			{
				if (!Active) return;
				_highlighted = value;
				// Highlighting swaps the normal sprite to the highlighted one and later back to
				// the default; when both renderers exist, only the SpriteRenderer path is used.
				if (rend != null) SetNormalSpriteName(_highlighted ? spriteHighlighted : defaultSprite);
				else if (rend2 != null) SetNormalSpriteName(_highlighted ? tk2dSpriteHighlighted : defaulttk2dSprite);
				OnHighlighted(value);
			}
		}
		#endregion

		#region static methods
		/// <summary>
		/// Excluded buttons receive the opposite state: for example, false with a group disables
		/// every other button's tk2dUIItem and enables each button in the group. Only the
		/// tk2dUIItem is toggled, so colliders, sprites and Active stay as they were.
		/// </summary>
		public static void ToogleEnabledAllBut(bool _enabled, Button[][] exclude)
		{
			List<Button> except = new List<Button>();
			foreach (Button[] item in exclude)
			{
			except.AddRange(item);
			}

			foreach (Button item in bts)
			{
				if (!except.Contains(item))
				{
					item.uiItem.enabled = _enabled;
				}
				else
				{
					item.uiItem.enabled = !_enabled;
				}
			}
		}

		public static void ToogleEnabledAllBut(bool _enabled, params Button[] exclude)
		{
			List<Button> except = new List<Button>(exclude);
			foreach (Button item in bts)
			{
				if (!except.Contains(item))
				{
					item.uiItem.enabled = _enabled;
				}
				else
				{
					item.uiItem.enabled = !_enabled;
				}
			}
		}
		#endregion

		protected virtual void Awake()
		{
			bts.Add(this);
			trans = transform;
			
			// The private setter stores whatever GetComponent found; a component added on the next
			// line is picked up by the getter's own lookup when uiItem is next read.
			uiItem = GetComponent<tk2dUIItem>();
			if (uiItem == null) gameObject.AddComponent<tk2dUIItem>();
			uiItem.OnDown += _OnDown;
			uiItem.OnUp += _OnUp;
			uiItem.OnClick += _OnClick;
			uiItem.OnRelease += _OnRelease;
			rend = GetComponent<SpriteRenderer>();
			if (rend != null) 
			{
				spriteNormal = rend.sprite;
				defaultSprite = spriteNormal;
			}

			rend2 = GetComponent<tk2dBaseSprite>();
			if (rend2 != null)
			{
				tk2dSpriteNormal = rend2.GetCurrentSpriteDef().name;
				defaulttk2dSprite = tk2dSpriteNormal;
			}
			
			// Awake reads fadeChildren.Length, so the array must be assigned, although its entries
			// may be null; each stored color shares its index with its child.
			fadeChildrenIniColor = new Color[fadeChildren.Length];
			for (int i = 0; i < fadeChildren.Length; i++)
				if (fadeChildren[i] != null)
					fadeChildrenIniColor[i] = fadeChildren[i].transform.GetUIElementColor();
			
			// Reapplies the serialized state, so the collider, the disabled sprite and the fade
			// colors match _active from the start.
			Active = _active;
			if (Highlighted) Highlighted = _highlighted;
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
			bts.Remove(this);
			uiItem.OnDown -= _OnDown;
			uiItem.OnUp -= _OnUp;
			uiItem.OnRelease -= _OnRelease;
			uiItem.OnClick -= _OnClick;
		}
		#region main methods

		protected virtual void Update()
		{
		}

		void _OnDown()
		{
			if (!R.InputEnabled)
				return;
			
			isPressedDown = true;
			longClickPerformed = false;
			// The pressed sprite is used only when one is set; the tk2d path also skips an empty
			// name.
			if (rend != null && spriteClicked != null) rend.sprite = spriteClicked;
            else if (rend2 != null && tk2dSpriteClicked != null && tk2dSpriteClicked != "") rend2.SetSprite(tk2dSpriteClicked);

			scale(true);
			OnDown();
			foreach (var child in fadeChildren)
			{
				if (child != null)
					child.transform.SetUIElementColor(downColor);
			}
			// With clickOnDown the click fires on press. With allowLongClick the press starts the
			// hold timer instead, so a long click needs no release.
			if (clickOnDown || allowLongClick)
				ChooseClickTypeAndPerform();
		}

		void _OnUp()
		{
			if (!R.InputEnabled)
				return;
			
			isPressedDown = false;
			if (rend != null && spriteNormal != null) rend.sprite = spriteNormal;
            else if (rend2 != null && tk2dSpriteNormal != null && tk2dSpriteNormal != "") rend2.SetSprite(tk2dSpriteNormal);

			scale(false);
			OnUp();
			for (int i = 0; i < fadeChildren.Length; i++)
			{
				if (fadeChildren [i] != null) 
				{
					fadeChildren [i].transform.SetUIElementColor(fadeChildrenIniColor [i]);

				}
			}
		}

		void _OnRelease()
		{
			if (!R.InputEnabled)
				return;
			
			OnRelease();
		}

		void _OnClick()
		{
			if (!R.InputEnabled)
				return;
			
			if (!clickOnDown)
				ChooseClickTypeAndPerform();
		}
		#endregion

		#region public methods
		public void SetDefaultSpriteName(string spriteName)
		{
			defaulttk2dSprite = spriteName;
			// The new default is shown at once only when it would be visible; while the button is
			// disabled or highlighted it waits for OnToogleActive or for the highlight to end.
			if (Active && !Highlighted) SetNormalSpriteName(defaulttk2dSprite);
		}

		public void SetDefaultSpriteName(Sprite sprite)
		{
			defaultSprite = sprite;
			if (Active && !Highlighted) SetNormalSpriteName(defaultSprite);
		}

		public void SetDisabledSpriteName(string spriteName)
		{
			tk2dSpriteDisabled = spriteName;
			// Setting Active to false again reruns OnToogleActive, so the new disabled sprite
			// appears at once on a button that is already disabled.
			if (!Active)
				Active = false;
		}

		public void SetDisabledSpriteName(Sprite sprite)
		{
			spriteDisabled = sprite;
			if (!Active)
				Active = false;
		}
		/// <summary>
		/// Runs only the single-click hook, without the pressed visuals or the input check.
		/// </summary>
		public void PerformClick()
		{
			if (Active)
				OnClick();
		}

		protected void SetNormalSpriteName(string spriteName)
		{
			// This also becomes the sprite that _OnUp restores after a press.
			tk2dSpriteNormal = spriteName;
			if (rend2 != null && tk2dSpriteNormal != null) 
			{
				rend2.SetSprite(tk2dSpriteNormal);
			}
		}

		protected void SetNormalSpriteName(Sprite sprite)
		{
			spriteNormal = sprite;
			if (rend != null) rend.sprite = sprite;
		}
		#endregion

		#region virtual methods
		protected virtual void OnDown()
		{
			AECameraScroll.StopScrollingOnButtonTouchedDown();
		}

		protected virtual void OnUp()
		{			
		}

		protected virtual void OnRelease()
		{
		}

		protected virtual void OnClick()
		{
			if(del_OnClick != null)
				del_OnClick();
			AESoundManager.Instance.PlaySFX(clickSound, false);
		}

		protected virtual void OnDoubleClick()
		{
			if(del_OnDoubleClick != null)
				del_OnDoubleClick();
            AESoundManager.Instance.PlaySFX(clickSound, false);
		}

		protected virtual void OnLongClick()
		{
			if(del_OnLongClick != null)
				del_OnLongClick();
            AESoundManager.Instance.PlaySFX(clickSound, false);
		}

		/// <summary>
		/// Enabling restores the default sprite. Disabling shows the disabled sprite only if one is
		/// set; otherwise the current sprite stays. Fade children take disabledColor or return to
		/// their recorded starting colors.
		/// </summary>
		protected virtual void OnToogleActive(bool active)
		{
			if (rend != null)
			{
				if (active) SetNormalSpriteName(defaultSprite);
				else if (!active && spriteDisabled != null) SetNormalSpriteName(spriteDisabled);
			}
			else if (rend2 != null)
			{
				if (active) SetNormalSpriteName(defaulttk2dSprite);
				else if (!active && tk2dSpriteDisabled != null && tk2dSpriteDisabled != "" )
					SetNormalSpriteName(tk2dSpriteDisabled);
			}

			for (int i = 0; i < fadeChildren.Length; i++)
			{
				if (fadeChildren [i] != null) 
				{
					fadeChildren [i].transform.SetUIElementColor(active ? fadeChildrenIniColor [i] : disabledColor);
				}
			}
		}

		protected virtual void OnHighlighted(bool highlighted)
		{
		}
		#endregion

		void scale(bool down)
		{
			// When the two scales are equal, the 0.1 s tween is skipped entirely.
			if (scaleNormal != scaleClicked)
				Tween.Create(transform, TweenParam.Scale, 0.1f).RangeEnd(down ? scaleClicked : scaleNormal).Start();
		}

		/// <summary>
		/// While pressed, a long-click button starts the hold timer and any other button clicks at
		/// once. After release, nothing happens if a long click has already fired. A double-click
		/// button either completes the pair or opens the pressDelay window. For example, a first
		/// click at 0 s starts the wait; a second at 0.15 s stops it and calls OnDoubleClick; with
		/// no second click, OnClick runs at 0.2 s.
		/// </summary>
		void ChooseClickTypeAndPerform()
		{
			if (isPressedDown) 
			{
				if (allowLongClick) 
				{
					// Coroutines are started by name so that StopCoroutine with the same name can
					// cancel them.
					StartCoroutine ("checkLongClick");
				} 
				else 
				{
					OnClick ();
				}
			} 
			else if (!longClickPerformed) 
			{
				if (allowDoubleClick) 
				{
					if (waitForClickInDoubleClick) 
					{
						waitForClickInDoubleClick = false;
						StopCoroutine ("coWaitMakeClickInDoubleClick");
						OnDoubleClick ();
					} 
					else 
					{
						waitForClickInDoubleClick = true;
						StartCoroutine ("coWaitMakeClickInDoubleClick");
					}
				} 
				else 
				{
					OnClick ();
				}
			}
		}

		IEnumerator coWaitMakeClickInDoubleClick()
		{
			yield return new WaitForSeconds(pressDelay);
			waitForClickInDoubleClick = false;
			OnClick();
		}

		IEnumerator checkLongClick()
		{
			float time = 0;
			// Unscaled time keeps the hold timing working when Time.timeScale is changed or zero.
			// Releasing before 0.2 s leaves the loop with isPressedDown false, so no long click
			// fires.
			while(isPressedDown && time < pressDelay)
			{
				time += Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}			

			if(isPressedDown && time >= pressDelay)
			{
				longClickPerformed = true;
				OnLongClick();
			}
		}
	}
}
