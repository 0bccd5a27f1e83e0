using UnityEngine;

/// <summary>The premium shop popup (gems, keys or gem packages). The store answers unpaid, so a purchase adds no gems.</summary>
public class BuyPremiumPopUp : MonoBehaviour
{
	public enum Mode
	{
		Gems,
		Keys,
		GemsPackages
	}

	public static BuyPremiumPopUp Instance { get; private set; }
	public AEPopup Popup { get; private set; }
	public int LastBoughtGems { get; private set; }
	public Mode CurrentMode { get; private set; }

	void Awake()
	{
		Instance = this;
		Popup = GetComponent<AEPopup>();
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	public void Show(Mode mode)
	{
		CurrentMode = mode;
		LastBoughtGems = 0;
		Popup.Show();
	}

	/// <summary>Buys a gem pack from the store: the purchase is not paid, no gems are added.</summary>
	public void Buy(GemsPack pack)
	{
		LastBoughtGems = 0;
		Popup.Hide();
	}
}
