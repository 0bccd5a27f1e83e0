/*
 * An auction scene class whose Start method and button handler are both empty.
 */
using UnityEngine;




public class SceneAuction : IScene {
	
	void Start () {
		
	}


	public void ButtonClick(AuctionButton.Action action){
	}
}
