/*
 * Moves this background object behind the current chamber's scene, or hides it for chambers
 * without one. CalibratePosition first activates the object. It then copies the matching scene
 * singleton's position, moved 10 units along world z, or deactivates the object for an unknown
 * chamber ID. Awake and OnDestroy keep the static self pointing at the live instance.
 */
using UnityEngine;


public class SceneBackgroundController : MonoBehaviour
{
	/* 
	 *  SceneBackgroundController is used to help adjust
	 *  the main background's position relative to all
	 *  UI elements. Do not destroy the BG object nor put
	 *  it into single-layered grouping system.
	 */
	public GameObject bg_map;
	public static SceneBackgroundController self;
	
	public void CalibratePosition()
	{
		gameObject.SetActive(true);

		// Each case reads that scene's static self, so the matching scene must already exist; a
		// null self makes the position read throw.
		switch (Chamber.CurrentChamberID)
		{
			case "Adventures": 
				transform.position = SceneAdventures.self.transform.position + Vector3.forward * 10;
				break;
			case "Blacksmith":
				transform.position = SceneBlacksmith.self.transform.position + Vector3.forward * 10;
				break;
			case "Inventory": 
				transform.position = SceneInventory.self.transform.position + Vector3.forward * 10;
				break;
			case "ShopUnits": 
				transform.position = SceneMercenaries.self.transform.position + Vector3.forward * 10;
				break;
			case "Shop":
				transform.position = SceneShop.self.transform.position + Vector3.forward * 10;
				break;
			case "Squad":
				transform.position = SceneSquad.self.transform.position + Vector3.forward * 10;
				break;
			case "Tavern":
				transform.position = SceneTavern.self.transform.position + Vector3.forward * 10;
				break;
			case "Temple":
				transform.position = SceneTemple.self.transform.position + Vector3.forward * 10;
				break;
			case "Training":
				transform.position = SceneTraining.self.transform.position + Vector3.forward * 10;
				break;
			case "Vault":
				transform.position = SceneVault.self.transform.position + Vector3.forward * 10;
				break;
			case "Lottery":
				transform.position = SceneLottery.self.transform.position + Vector3.forward * 10;
				break;
			default:
				gameObject.SetActive(false);
				break;
		}
	}

	private void Awake()
	{
		self = this;
	}

	private void OnDestroy()
	{
		self = null;
	}
}
