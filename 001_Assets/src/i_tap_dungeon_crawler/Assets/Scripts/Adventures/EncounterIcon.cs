using UnityEngine;

// The cover sprite of each cell of an adventure grid: 5x5 for dungeons, 4x5 (4 columns) for quests.
public class EncounterIcon : ScriptableObject
{
	[System.Serializable]
	public class Encounter
	{
		public string icon;
		public bool flipped;
	}

	public Encounter[] icons5x5 = new Encounter[25];
	public Encounter[] icons4x5 = new Encounter[20];

	public Encounter Get5x5Icon(int x, int y)
	{
		return icons5x5[y * 5 + x];
	}

	public Encounter Get4x5Icon(int x, int y)
	{
		return icons4x5[y * 4 + x];
	}
}
