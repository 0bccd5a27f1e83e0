// Stand-in for the Google Analytics V3 Unity plugin: the component records each hit in
// memory (Hits) instead of sending it; nothing leaves the process.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	static GoogleAnalyticsV3 instance;
	public readonly List<string> Hits = new List<string>();

	public static GoogleAnalyticsV3 getInstance() { return instance; }

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	public void LogEvent(string category, string action, string label, long value) { Hits.Add("event " + category + "/" + action + "/" + label + "/" + value); }
	public void LogScreen(string title) { Hits.Add("screen " + title); }
	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) { Hits.Add("transaction " + transID + "/" + affiliation + "/" + revenue + "/" + tax + "/" + shipping); }
}
