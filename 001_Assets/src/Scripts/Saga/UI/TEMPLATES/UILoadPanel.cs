/*
 * Drives the full-screen loading panel through an Animator and chooses which parts to show from
 * SceneLoadShowType flags. showOnEnter, showOnExit and forceHide apply the same mapping from flags
 * to parts. The first two then set the panel visible, while forceHide sets it hidden. Each change
 * in visibility is reported to the current scene, and the static wrappers create the panel from a
 * Resources prefab on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILoadPanel : MonoBehaviour
{
	public Canvas canvas;
	public Image overlay;
	public Animator animator;

	public UILoadPanelItemInfo itemInfo;
	public UILoadPanelProgressBar progressBar;
	public GameObject progressBarContinuous;
	public GameObject version;
	public GameObject logo;
	public bool visible;

	/// <summary>
	/// Overlay alpha used when the Transparent flag is set; without that flag the overlay is fully
	/// opaque.
	/// </summary>
	public float transparentIntensity = 0.5f;

	public static UILoadPanel Current = null;

	/// <summary>
	/// The panel is kept across scene loads, and the last instance to wake becomes Current.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		Current = this;
	}
	
	/// <summary>
	/// Each flag is tested on its own, so flags combine. For example, Transparent | Logo gives
	/// overlay alpha 0.5 at the default intensity and shows the logo. It sets the lore and finite
	/// bar animators to not visible and turns off the continuous bar, the version and immediate
	/// mode.
	/// </summary>
	public void showOnEnter(SceneLoadShowType type)
	{
		if((type & SceneLoadShowType.Transparent) != 0)
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, this.transparentIntensity);
		else
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1.0f);

		if((type & SceneLoadShowType.ShowImmediate) != 0)
			setImmediate(true);
		else
			setImmediate(false);

		if((type & SceneLoadShowType.Lore) != 0)
			this.itemInfo.GetComponent<Animator>().SetBool("visible", true);
		else
			this.itemInfo.GetComponent<Animator>().SetBool("visible", false);

		if((type & SceneLoadShowType.FiniteProgressBar) != 0)
			this.progressBar.GetComponent<Animator>().SetBool("visible", true);
		else
			this.progressBar.GetComponent<Animator>().SetBool("visible", false);

		if((type & SceneLoadShowType.ContinuousProgressBar) != 0)
			this.progressBarContinuous.gameObject.SetActive(true);
		else
			this.progressBarContinuous.gameObject.SetActive(false);

		if((type & SceneLoadShowType.Logo) != 0)
			this.logo.gameObject.SetActive(true);
		else
			this.logo.gameObject.SetActive(false);

		if((type & SceneLoadShowType.Version) != 0)
			this.version.gameObject.SetActive(true);
		else
			this.version.gameObject.SetActive(false);

		setVisible(true);
	}
	
	void setImmediate(bool value)
	{
		animator.SetBool("immediate", value);
	}

	/// <summary>
	/// The animator bool shows or hides the panel; the current scene is told of the change, and a
	/// missing scene only logs a warning.
	/// </summary>
	void setVisible(bool value)
	{
		animator.SetBool("visible", value);
		this.visible = value;

		if(IScene.CurrentScene)
		{
			IScene.CurrentScene.OnLoaderVisibilityChanged(value);
		}
		else
		{
			Debug.LogWarning("IScene.CurrentScene is NULL!");
		}
	}

	public void showOnExit(SceneLoadShowType type)
	{
		if((type & SceneLoadShowType.Transparent) != 0)
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, this.transparentIntensity);
		else
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1.0f);
		
		if((type & SceneLoadShowType.ShowImmediate) != 0)
			setImmediate(true);
		else
			setImmediate(false);
		
		if((type & SceneLoadShowType.Lore) != 0)
			this.itemInfo.GetComponent<Animator>().SetBool("visible", true);
		else
			this.itemInfo.GetComponent<Animator>().SetBool("visible", false);
		
		if((type & SceneLoadShowType.FiniteProgressBar) != 0)
			this.progressBar.GetComponent<Animator>().SetBool("visible", true);
		else
			this.progressBar.GetComponent<Animator>().SetBool("visible", false);
		
		if((type & SceneLoadShowType.ContinuousProgressBar) != 0)
			this.progressBarContinuous.gameObject.SetActive(true);
		else
			this.progressBarContinuous.gameObject.SetActive(false);
		
		if((type & SceneLoadShowType.Logo) != 0)
			this.logo.gameObject.SetActive(true);
		else
			this.logo.gameObject.SetActive(false);
		
		if((type & SceneLoadShowType.Version) != 0)
			this.version.gameObject.SetActive(true);
		else
			this.version.gameObject.SetActive(false);
		
		setVisible(true);
	}

	/// <summary>
	/// Uses the same flag mapping as showOnEnter but ends with the panel set hidden.
	/// </summary>
	public void forceHide(SceneLoadShowType type)
	{
		if((type & SceneLoadShowType.Transparent) != 0)
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, this.transparentIntensity);
		else
			overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1.0f);
		
		if((type & SceneLoadShowType.ShowImmediate) != 0)
			setImmediate(true);
		else
			setImmediate(false);
		
		if((type & SceneLoadShowType.Lore) != 0)
			this.itemInfo.GetComponent<Animator>().SetBool("visible", true);
		else
			this.itemInfo.GetComponent<Animator>().SetBool("visible", false);
		
		if((type & SceneLoadShowType.FiniteProgressBar) != 0)
			this.progressBar.GetComponent<Animator>().SetBool("visible", true);
		else
			this.progressBar.GetComponent<Animator>().SetBool("visible", false);
		
		if((type & SceneLoadShowType.ContinuousProgressBar) != 0)
			this.progressBarContinuous.gameObject.SetActive(true);
		else
			this.progressBarContinuous.gameObject.SetActive(false);
		
		if((type & SceneLoadShowType.Logo) != 0)
			this.logo.gameObject.SetActive(true);
		else
			this.logo.gameObject.SetActive(false);
		
		if((type & SceneLoadShowType.Version) != 0)
			this.version.gameObject.SetActive(true);
		else
			this.version.gameObject.SetActive(false);
		
		setVisible(false);
	}

	public static bool IsVisible
	{
		get
		{
			if(Current != null)
				return Current.visible;
			
			return false;
		}
	}
	
	public void hide()
	{
		setVisible(false);
	}

	/// <summary>
	/// Resets the finite progress bar to zero fill, which also deactivates its game object.
	/// </summary>
	public void OnHidden()
	{
		this.progressBar.reset();
	}

	/// <summary>
	/// Forwards the end of the fade to the current scene, or logs a warning when there is no scene.
	/// </summary>
	public void OnFadeEnd()
	{
		GameConsole.Log("LOAD: OnFadeEnd");

		if(IScene.CurrentScene)
		{
			GameConsole.Log("LOAD: OnFadeEnd - Calling OnLoadScreenFadeEnd");
			IScene.CurrentScene.OnLoadScreenFadeEnd();
		}
		else
		{
			GameConsole.LogWarning("LOAD: OnFadeEnd - No Current Scene");
		}
	}

	/// <summary>
	/// Creates the panel on first use; if the prefab cannot be loaded, Current stays null and the
	/// call does nothing.
	/// </summary>
	public static void ShowOnEnter(SceneLoadShowType type)
	{
		if(Current == null)

			Current = CreateSelf();
		
		if(Current)
			Current.showOnEnter(type);
	}
	
	public static void ShowOnExit(SceneLoadShowType type)
	{
		if(Current == null)
			Current = CreateSelf();
		
		if(Current)
			Current.showOnExit(type);
	}

	public static void ForceHide(SceneLoadShowType type)
	{
		if(Current == null)
			Current = CreateSelf();
		
		if(Current)
			Current.forceHide(type);
	}

	/// <summary>
	/// Unlike the other wrappers, Hide never creates the panel.
	/// </summary>
	public static void Hide()
	{
		if(Current)
			Current.hide();
	}

	public static UILoadPanel CreateSelf()
	{
		var prefab = Resources.Load<GameObject>("_load-panel");
		if(prefab)
		{
			GameObject instance = Instantiate(prefab);
			instance.name = "_load-panel";
			var comp = instance.GetComponent<UILoadPanel>();
			
			return comp;
		}
		
		return null;
	}

}
