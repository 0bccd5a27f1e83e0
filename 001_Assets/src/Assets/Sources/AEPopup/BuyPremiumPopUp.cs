using UnityEngine;
using TMPro;
using ALTEVEL;

/// <summary>The premium shop popup: lists the server's gem packages; a package is bought from the store
/// (Billing.BillingService) and its receipt validated by the server. The store answers unpaid, so nothing is added.</summary>
public class BuyPremiumPopUp : MonoBehaviour
{
	public enum Mode
	{
		Gems,
		Keys,
		GemsPackages
	}

	public AEScrollViewHandler scrollView;

	public static BuyPremiumPopUp Instance { get; private set; }
	public AEPopup Popup { get; private set; }
	public int LastBoughtGems { get; private set; }
	public Mode CurrentMode { get; private set; }

	RequestGemPacks.PackList packs;

	void Awake()
	{
		Instance = this;
		Popup = GetComponent<AEPopup>();
	}

	void Start()
	{
		scrollView.del_ItemsCount = () => packs == null ? 0 : packs.Count;
		scrollView.del_SetItemAtRow = (obj, index) =>
		{
			GemsPack pack = packs[index];
			obj.GetComponentInChildren<TextMeshPro>().text = pack.GemsCount + " " + LocalLang.findTextWithStringId(pack.TitleId) + " " + pack.CostAnalitics + " " + pack.Currency;
			obj.GetComponentInChildren<ALTEVEL.Button>().del_OnClick = () => Buy(pack);
		};
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	public void Show(Mode mode)
	{
		CurrentMode = mode;
		LastBoughtGems = 0;
		UnifiedRequest.Instance.AppendRequest(RequestMode.GemPacks);
		UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
		UnifiedRequest.Instance.Send(data =>
		{
			packs = data != null && data.GemPacks != null ? data.GemPacks.Packs : null;
			scrollView.ReloadData();
		});
		Popup.Show();
	}

	/// <summary>Buys a gem pack from the store; only a paid purchase whose receipt the server accepts adds gems.</summary>
	public void Buy(GemsPack pack)
	{
		LastBoughtGems = 0;
		Billing.BillingService.Purchase(pack.SKU, (paid, receipt) =>
		{
			if (!paid)
			{
				Popup.Hide();
				return;
			}
			UnifiedRequest.Instance.AppendRequest(RequestMode.ValidatePurchase);
			UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			UnifiedRequest.Instance.AppendInputField(InputParam.PurchaseField1, pack.SKU);
			UnifiedRequest.Instance.AppendInputField(InputParam.PurchaseField2, receipt);
			UnifiedRequest.Instance.Send(data =>
			{
				if (data != null && data.GemPackValidate != null && data.GemPackValidate.Valid)
				{
					LastBoughtGems = pack.GemsCount;
					UserPrefs.SetIntWithKey(UserPrefsKey.key_gems_purchase_count, UserPrefs.GetIntByKey(UserPrefsKey.key_gems_purchase_count) + 1);
					if (AETopMenuGems.self != null) AETopMenuGems.self.UpdateGems(data.GemPackValidate.Gems, true);
				}
				Popup.Hide();
			});
		});
	}
}
