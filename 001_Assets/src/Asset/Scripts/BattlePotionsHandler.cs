using UnityEngine;

/// <summary>The battle's potions panel: the player's items that can be used during the battle.</summary>
public class BattlePotionsHandler : MonoBehaviour
{
	public static BattlePotionsHandler self;

	public InventoryItemInfoList items = new InventoryItemInfoList();

	void Awake()
	{
		self = this;
	}

	void OnDestroy()
	{
		if (self == this) self = null;
	}

	public void SetItems(InventoryItemInfoList playerItems)
	{
		items = playerItems ?? new InventoryItemInfoList();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
