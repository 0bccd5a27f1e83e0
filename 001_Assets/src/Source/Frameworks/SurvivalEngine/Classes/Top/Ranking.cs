/// <summary>The player's rank from the level in the top menu: a new rank every levelsPerRank levels.</summary>
public static class Ranking
{
	public class Rank
	{
		public int rank;
		public string title;
		public string icon;
	}

	public static int levelsPerRank = 5, maxRank = 10;
	static int shownRank = -1;

	static int RankOfLevel()
	{
		int level = AETopMenu.self != null && AETopMenu.self.Info != null ? AETopMenu.self.Info.level : 1;
		// Ranks start at 1: at level 12 with five levels per rank, (12 − 1) / 5 + 1 = 3. A level
		// of 60 would give 12, which is clamped to 10. Without a top menu, level 1 is used.
		return UnityEngine.Mathf.Clamp((level - 1) / levelsPerRank + 1, 1, maxRank);
	}

	public static Rank CurrentRank
	{
		get
		{
			if (shownRank < 0) shownRank = RankOfLevel();
			return new Rank { rank = shownRank, title = "rank_title_" + shownRank, icon = "rank_" + shownRank };
		}
	}

	public static bool RankChanged()
	{
		// False until a rank has been read or updated, because shownRank starts at −1.
		return shownRank > 0 && shownRank != RankOfLevel();
	}

	public static void UpdateRank()
	{
		shownRank = RankOfLevel();
	}
}
