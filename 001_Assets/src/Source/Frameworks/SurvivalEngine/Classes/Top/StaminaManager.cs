using UnityEngine;

/// <summary>The player's stamina, refilling at StaminaPerSec up to StaminaMax.</summary>
public class StaminaManager : MonoBehaviour
{
	static StaminaManager instance;
	public float Stamina, StaminaMax, StaminaPerSec;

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
