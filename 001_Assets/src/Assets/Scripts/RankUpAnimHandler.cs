/*
 * Shows the rank text, activates the object and, showTime seconds later, calls del_OnFinished. The
 * Instance getter creates a bare object when none exists, and Destroy removes it.
 */
using UnityEngine;
using ALTEVEL;

/// <summary>Shows the player's new rank, then tells del_OnFinished.</summary>
public class RankUpAnimHandler : MonoBehaviour
{
	static RankUpAnimHandler instance;
	public static RankUpAnimHandler Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("rank_up_anim").AddComponent<RankUpAnimHandler>();
			return instance;
		}
	}

	public TMPro.TextMeshPro lb_rank;
	public float showTime = 2f;
	public voidEmpty del_OnFinished;

	public void Show(Ranking.Rank rank)
	{
		if (lb_rank != null)
			lb_rank.text = Utils.ReplaceStrings("{0} {1}", LocalLang.findTextWithStringId("rank"), rank.rank);
		gameObject.SetActive(true);
		// Invoke runs on Unity's scaled time, so with the default of 2 the callback comes two
		// scaled seconds after Show.
		Invoke("Finish", showTime);
	}

	void Finish()
	{
		if (del_OnFinished != null)
			del_OnFinished();
	}

	public static void Destroy()
	{
		if (instance != null)
			Object.Destroy(instance.gameObject);
		instance = null;
	}
}
