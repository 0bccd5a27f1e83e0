/*
 * Teleport confirmation popup reached through the static self, which is set in Awake and cleared
 * on destroy. ShowWithPrice records the price for later reading and displays it.
 */
using UnityEngine;
using ALTEVEL;

public class AdventureTeleportPopup : MonoBehaviour
{
	public static AdventureTeleportPopup self;
	private AEPopup pop;
	
	
	public int Price { get; private set; }
	public TMPro.TextMeshPro lb_price;
	
	private void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup>();
	}
	private void OnDestroy ()
	{
		self = null;
	}
	
	public void ShowWithPrice(int price)
	{
		Price = price;
		lb_price.text = price.ToString();
		pop.Show();
	}
	public void Hide()
	{
		pop.Hide();
	}
}
