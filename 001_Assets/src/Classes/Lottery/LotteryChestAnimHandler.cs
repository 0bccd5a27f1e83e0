/*
 * Shows a full-screen chest animation for a key tier and waits for the player to open it. Show
 * builds or reuses the Spine skeleton for the key, loops "idle1" and pulses the tap label.
 * Pressing starts coShake, which shrinks and jitters the chest until release. Releasing while in
 * ShowIdleStart plays "idle2" once, and when it completes OnChestOpened hides everything and calls
 * del_OnDismissAnim. The state field gates the sequence: Show works only from None, and state
 * returns to None as soon as the opening clip starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Saga.Common;
using ALTEVEL;

public class LotteryChestAnimHandler : ALTEVEL.Button {

	/// <summary>
	/// None means nothing is waiting for a tap, either idle or while the opening clip plays;
	/// ShowIdleStart means a chest is shown and waiting.
	/// </summary>
	public enum State {
		None,
		ShowIdleStart,
		OpenChest,
	}

	public SkeletonAnimation anim_sample_bronze;
	public SkeletonAnimation anim_sample_silver;
	public SkeletonAnimation anim_sample_gold;
	public SkeletonAnimation anim_sample_diamond;
	public GameObject background;
	public Transform anim_root;
	public TextMeshPro lb_tap;

	public ALTEVEL.voidEmpty del_OnDismissAnim;

	State state = State.None;
	
	/// <summary>
	/// The one shared handler; the Instance getter creates it and the static Destroy clears it.
	/// </summary>
	static LotteryChestAnimHandler instance;

	SkeletonAnimation anim_bronze;
	SkeletonAnimation anim_silver;
	SkeletonAnimation anim_gold;
	SkeletonAnimation anim_diamond;
	SkeletonAnimation anim_current;

	Tween tTap;

	/// <summary>
	/// Lazily instantiates the "LotteryChestAnims" resource prefab on first access and places it at
	/// the local origin under CameraManager.self.overAll.
	/// </summary>
	public static LotteryChestAnimHandler Instance {
		get {
			if (instance == null) {
				instance = Instantiate<LotteryChestAnimHandler>(Resources.Load<LotteryChestAnimHandler>("LotteryChestAnims"));
				instance.transform.parent = CameraManager.self.overAll.transform;
				instance.transform.localPosition = Vector3.zero;
			}
			return instance;
		}
	}

	/// <summary>
	/// Nulls the field after destroying the GameObject so the next Instance access builds a fresh
	/// copy; the inner call takes a GameObject argument, so it resolves to the Object overload
	/// rather than this parameterless method.
	/// </summary>
	public static void Destroy () {
		if (instance != null) {
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	BoxCollider2D box2D;

	/// <summary>
	/// The handler starts hidden and inactive. The tap label is made transparent because Show fades
	/// it in with a tween. box2D is cached first so OnToogleActive can toggle the collider.
	/// </summary>
	protected override void Awake () {
		box2D = GetComponent<BoxCollider2D>();
		base.Awake ();
		background.SetActive(false);
		Active = false;
		lb_tap.text = LocalLang.findTextWithStringId("lb_tap_open");
		lb_tap.color = Color.clear;
	}

	/// <summary>
	/// Inspector test hook: setting testAnim calls Show once, with the tier picked by index (1
	/// silver, 2 gold, 3 diamond, anything else bronze).
	/// </summary>
	public bool testAnim = false;
	public int index = 0;

	protected override void Update() {
		base.Update ();
		// The flag is cleared first so Show runs once per toggle instead of every frame.
		if (testAnim) {
			testAnim = false;
			Saga.Common.MiscItemKeyType key = Saga.Common.MiscItemKeyType.Bronze;
			if (index == 1) {
				key = Saga.Common.MiscItemKeyType.Silver;
			} else if (index == 2) {
				key = Saga.Common.MiscItemKeyType.Gold;
			} else if (index == 3) {
				key = Saga.Common.MiscItemKeyType.Diamond;
			}
			Show(key);
		}
	}

	/// <summary>
	/// True while the button is held. coShake loops on it and OnClick clears it, which ends the
	/// loop.
	/// </summary>
	bool doShake = false;

	protected override void OnDown() {
		base.OnDown ();
		// Shake only while a chest is shown and waiting.
		if (state != State.None) {
			doShake = true;
			StartCoroutine("coShake");
		}
	}

	/// <summary>
	/// Release stops the shake. If a chest is waiting, it also stops the label pulse and tweens
	/// anim_root back to unit scale from the shake shrink. It then plays "idle2" once; because
	/// state becomes None, further presses do nothing until the next Show.
	/// </summary>
	protected override void OnClick() {
		base.OnClick ();
		doShake = false;
		if(state == State.ShowIdleStart) {
			tTap.Stop ();
			Tween.Create (anim_root, TweenParam.Scale, 0.25f).RangeEnd (Vector3.one).LerpMode (TweenMode.SlowEnd).Start ();
			lb_tap.color = Color.clear;
			state = State.None;
			anim_current.loop = false;
			anim_current.AnimationName = "idle2";
			// Complete fires when the non-looping clip ends. OnChestOpened unsubscribes it so the
			// handler runs once per opening.
			anim_current.state.Complete += OnChestOpened;
		}
	}

	protected override void OnToogleActive (bool active) {
		base.OnToogleActive (active);
		box2D.enabled = active;
	}

	/// <summary>
	/// Puts the skeleton back on looping "idle1" before hiding it, so a reused skeleton starts
	/// correctly on the next Show. It then hides the background, deactivates the button and
	/// notifies the listener.
	/// </summary>
	void OnChestOpened(Spine.AnimationState state, int trackIndex, int loopCount) {
		anim_current.state.Complete -= OnChestOpened;
		anim_current.loop = true;
		anim_current.AnimationName = "idle1";
		anim_current.gameObject.SetActive(false);
		this.state = State.None;
		background.SetActive(false);
		Active = false;
		if(del_OnDismissAnim != null) {
			del_OnDismissAnim();
		}
	}

	/// <summary>
	/// Instantiates each tier's skeleton from its sample on first request and caches it under
	/// anim_root with a per-tier offset and scale. Each copy starts inactive until Show activates
	/// it. Keys outside the four tiers give null.
	/// </summary>
	SkeletonAnimation GetAnimForKey(Saga.Common.MiscItemKeyType key) {		
		switch(key) {
			case Saga.Common.MiscItemKeyType.Bronze: {
				if (anim_bronze == null) {
					anim_bronze = Instantiate<SkeletonAnimation>(anim_sample_bronze);
					anim_bronze.transform.parent = anim_root;
					anim_bronze.transform.localPosition = new Vector3(0, -6f, -1);
					anim_bronze.transform.localScale = Vector3.one * 1.105f;
					anim_bronze.gameObject.SetActive(false);
				}
				return anim_bronze;
			}
			case Saga.Common.MiscItemKeyType.Silver: {
				if (anim_silver == null) {
					anim_silver = Instantiate<SkeletonAnimation>(anim_sample_silver);
					anim_silver.transform.parent = anim_root;
					anim_silver.transform.localPosition = new Vector3(-1, -8.5f, -1);
					anim_silver.transform.localScale = Vector3.one * 1.275f;
					anim_silver.gameObject.SetActive(false);
				}
				return anim_silver;
			}
			case Saga.Common.MiscItemKeyType.Gold: {
				if (anim_gold == null) {
					anim_gold = Instantiate<SkeletonAnimation>(anim_sample_gold);
					anim_gold.transform.parent = anim_root;
					anim_gold.transform.localPosition = new Vector3(0, -8.1f, -1);
					anim_gold.transform.localScale = Vector3.one * 0.765f;
					anim_gold.gameObject.SetActive(false);
				}
				return anim_gold;
			}
			case Saga.Common.MiscItemKeyType.Diamond: {
				if (anim_diamond == null) {
					anim_diamond = Instantiate<SkeletonAnimation>(anim_sample_diamond);
					anim_diamond.transform.parent = anim_root;
					anim_diamond.transform.localPosition = new Vector3(0, -7.25f, -1);
					anim_diamond.transform.localScale = Vector3.one * 1.105f;
					anim_diamond.gameObject.SetActive(false);
				}
				return anim_diamond;
			}
		}
		return null;
	}

	/// <summary>
	/// Ignored unless state is None. anim_root scale is reset because coShake may have left it
	/// shrunk. The label tween ping-pongs between transparent and white over 2 seconds until
	/// OnClick stops it.
	/// </summary>
	public void Show(Saga.Common.MiscItemKeyType key) {
		if(state == State.None) {
			anim_root.localScale = Vector3.one;
			Active = true;
			background.SetActive(true);
			anim_current = GetAnimForKey(key);
			state = State.ShowIdleStart;
			anim_current.gameObject.SetActive(true);
			anim_current.loop = true;
			anim_current.AnimationName = "idle1";
			tTap = Tween.Create(lb_tap.transform, TweenParam.TextMeshProColor, 2f).Range(Color.clear, Color.white).WrapMode(TweenWrapMode.PingPong).LerpMode(TweenMode.SlowStartEnd);
			tTap.Start ();
		}
	}

	/// <summary>
	/// Shrinks anim_root to 0.85 over 1 second. Every 0.1 s while held, it shakes the chest by a
	/// random offset whose amplitude grows by 0.025 per step up to 0.6. The steps run 0, 0.025,
	/// 0.05 and so on, reaching the cap about 2.4 s in.
	/// </summary>
	IEnumerator	coShake() {
		float amp1 = 0;
		float amp2 = 0.6f;
		float scale1 = 1f;
		float scale2 = 0.85f;
		Tween.Create(anim_root, TweenParam.Scale, 1).RangeEnd(Vector3.one*scale2).LerpMode(ALTEVEL.TweenMode.SlowEnd).Start();

		while(doShake) {
			Utils.ShakeTransform(anim_root, (Vector3)Random.insideUnitCircle*amp1, 0.1f);
			amp1 = Mathf.Clamp(amp1+0.025f, 0, amp2);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
