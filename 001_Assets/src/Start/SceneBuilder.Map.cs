using UnityEngine;

// Scene Map: the hub. It holds MapIScene and one object per chamber (Chamber.EnterChamber finds them
// by type); each chamber's own children are made by its BuildChamber_<id> method, in its own file.
public static partial class SceneBuilder
{
	static void Build_Map()
	{
		GameObject scene = Root("MapIScene", typeof(MapIScene));

		BuildChamber_Map(Root("Map", typeof(SceneMap)));
		BuildChamber_Adventures(Root("Adventures", typeof(SceneAdventures)));
		BuildChamber_Squad(Root("Squad", typeof(SceneSquad)));
		BuildChamber_Inventory(Root("Inventory", typeof(SceneInventory)));
		BuildChamber_Blacksmith(Root("Blacksmith", typeof(SceneBlacksmith)));
		BuildChamber_Shop(Root("Shop", typeof(SceneShop)));
		BuildChamber_ShopUnits(Root("ShopUnits", typeof(SceneMercenaries)));
		BuildChamber_Tavern(Root("Tavern", typeof(SceneTavern)));
		BuildChamber_Temple(Root("Temple", typeof(SceneTemple)));
		BuildChamber_Training(Root("Training", typeof(SceneTraining)));
		BuildChamber_Vault(Root("Vault", typeof(SceneVault)));
		BuildChamber_Lottery(Root("Lottery", typeof(SceneLottery)));
		BuildMapShared(scene);
	}

	// The Map's shared parts (top menu, fast menu, popups...) under the MapIScene object.
	static partial void BuildMapShared(GameObject scene);

	static partial void BuildChamber_Map(GameObject chamber);
	static partial void BuildChamber_Adventures(GameObject chamber);
	static partial void BuildChamber_Squad(GameObject chamber);
	static partial void BuildChamber_Inventory(GameObject chamber);
	static partial void BuildChamber_Blacksmith(GameObject chamber);
	static partial void BuildChamber_Shop(GameObject chamber);
	static partial void BuildChamber_ShopUnits(GameObject chamber);
	static partial void BuildChamber_Tavern(GameObject chamber);
	static partial void BuildChamber_Temple(GameObject chamber);
	static partial void BuildChamber_Training(GameObject chamber);
	static partial void BuildChamber_Vault(GameObject chamber);
	static partial void BuildChamber_Lottery(GameObject chamber);
}
