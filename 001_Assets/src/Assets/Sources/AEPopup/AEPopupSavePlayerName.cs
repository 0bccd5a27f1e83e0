using UnityEngine;
using ALTEVEL;

/// <summary>The popup where the player types a new name; Save sends it to the server and raises OnNameSaved.</summary>
public class AEPopupSavePlayerName : MonoBehaviour
{
	public static AEPopupSavePlayerName self;
	public AEInputField input_name;
	public voidEmpty OnNameSaved;

	public AEPopup pop { get; private set; }

	void Awake()
	{
		self = this;
		pop = GetComponent<AEPopup>();
	}

	void OnDestroy()
	{
		self = null;
	}

	public void Show()
	{
		pop.Show();
	}

	public void Save()
	{
		string name = input_name.text;
		if (string.IsNullOrEmpty(name) || name == input_name.place_holder) return;	// an untouched field shows its placeholder: no name given
		UnifiedRequest.Instance.AppendRequest(RequestMode.UpdatePlayerProfile)
			.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString())
			.AppendInputField(InputParam.PlayerName, name)
			.Send((data) =>
			{
				PlayerInfo.sharedInstance.userName = name;
				PlayerInfo.sharedInstance.Save();
				pop.Hide();
				if (OnNameSaved != null) OnNameSaved();
			});
	}
}
