using UnityEngine;

/// <summary>The player's stamina, refilling at StaminaPerSec up to StaminaMax; the device keeps it between runs
/// (the top menu fills it only on the first start).</summary>
public class StaminaManager : MonoBehaviour
{
	static StaminaManager instance;
	public float StaminaMax, StaminaPerSec;

	public float Stamina
	{
		get { return PlayerPrefs.GetFloat("stamina"); }
		set { PlayerPrefs.SetFloat("stamina", value); }
	}

	public static StaminaManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("StaminaManager").AddComponent<StaminaManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Update()
	{
		if (Stamina < StaminaMax) Stamina = Mathf.Min(StaminaMax, Stamina + StaminaPerSec * Time.deltaTime);
	}
}
