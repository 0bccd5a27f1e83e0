/*
 * Fills three text labels and an icon, then shows or hides the popup component found on the same
 * GameObject. Awake publishes the instance in a static field, so Show must not be called before
 * Awake has run.
 */
using UnityEngine;
using ALTEVEL;

public class TemplePopupEffectApplied : MonoBehaviour
{
    public TMPro.TextMeshPro lb_title_top;
    public TMPro.TextMeshPro lb_title;
    public TMPro.TextMeshPro lb_desc;
    public UniversalSprite uicon;

    /// <summary>
    /// Refers to the last instance that ran Awake and is cleared when that instance is destroyed.
    /// </summary>
    public static TemplePopupEffectApplied self;
    public AEPopup Popup { get; private set; }

    void Awake()
    {
        self = this;
        Popup = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }

    /// <summary>
    /// Reopens the popup with whatever text and icon the labels already hold.
    /// </summary>
    public void Show()
    {
        Popup.Show();
    }


    public void Show(string titleup,string title, string desc, string icon)
    {
        lb_title_top.text = titleup;
        lb_title.text = title;
        lb_desc.text = desc;
        uicon.SetSprite(icon);
        Popup.Show();
    }

    public void Show(string title, string desc, string icon)
    {
        // The top title comes from a localized string id rather than from the caller.
        lb_title_top.text = LocalLang.findTextWithStringId("tmpl_apply_pop_lb_title");
        lb_title.text = title;
        lb_desc.text = desc;
        uicon.SetSprite(icon);
        Popup.Show();
    }

    /// <summary>
    /// Same as the overload above, but takes a Sprite instead of a string for the icon.
    /// </summary>
    public void Show(string title, string desc, Sprite icon)
    {
        lb_title_top.text = LocalLang.findTextWithStringId("tmpl_apply_pop_lb_title");
        lb_title.text = title;
        lb_desc.text = desc;
        uicon.SetSprite(icon);
        Popup.Show();
    }

    public void Hide()
    {
        Popup.Hide();
    }
}
