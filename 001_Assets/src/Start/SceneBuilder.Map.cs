using UnityEngine;

// Scene Map: the hub. It holds MapIScene and one object per chamber (Chamber.EnterChamber finds them
// by type); each chamber's own children are made by its BuildChamber_<id> method, in its own file.
public static partial class SceneBuilder
{
	static void Build_Map()
	{
		GameObject scene = Root("MapIScene", typeof(MapIScene));

		GameObject map = Root("Map", typeof(SceneMap));
		GameObject adventures = Root("Adventures", typeof(SceneAdventures));
		GameObject squad = Root("Squad", typeof(SceneSquad));
		GameObject inventory = Root("Inventory", typeof(SceneInventory));
		GameObject blacksmith = Root("Blacksmith", typeof(SceneBlacksmith));
		GameObject shop = Root("Shop", typeof(SceneShop));
		GameObject shopunits = Root("ShopUnits", typeof(SceneMercenaries));
		GameObject tavern = Root("Tavern", typeof(SceneTavern));
		GameObject temple = Root("Temple", typeof(SceneTemple));
		GameObject training = Root("Training", typeof(SceneTraining));
		GameObject vault = Root("Vault", typeof(SceneVault));
		GameObject lottery = Root("Lottery", typeof(SceneLottery));

		// (a partial method no one wrote is dropped with its arguments: the objects are made above)
		BuildChamber_Map(map);
		BuildChamber_Adventures(adventures);
		BuildChamber_Squad(squad);
		BuildChamber_Inventory(inventory);
		BuildChamber_Blacksmith(blacksmith);
		BuildChamber_Shop(shop);
		BuildChamber_ShopUnits(shopunits);
		BuildChamber_Tavern(tavern);
		BuildChamber_Temple(temple);
		BuildChamber_Training(training);
		BuildChamber_Vault(vault);
		BuildChamber_Lottery(lottery);
		BuildMapShared(scene);
		BuildTutorial(scene);
	}

	// The Map's shared parts (top menu, fast menu, popups...) under the MapIScene object.
	static partial void BuildMapShared(GameObject scene);
	static partial void BuildTutorial(GameObject scene);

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
