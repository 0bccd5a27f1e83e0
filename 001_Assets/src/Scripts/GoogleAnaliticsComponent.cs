/*
 * A singleton kept across scene loads that forwards analytics events, screens and transactions to
 * GoogleAnalyticsV3 and echoes each call to GameConsole. When no GoogleAnalyticsV3 instance
 * exists, it logs a warning instead of forwarding. Instance instantiates the named prefab from
 * Resources when no component is registered, and returns null if that prefab cannot be loaded.
 */
using UnityEngine;

public class GoogleAnaliticsComponent : MonoBehaviour {

	private static GoogleAnaliticsComponent Current = null;
	public static GoogleAnaliticsComponent Instance {
		get {
			if (Current == null) {
				var prefab = Resources.Load<GameObject>("_google-analitics");
				if (prefab) {
					var obj = (GameObject) Instantiate(prefab);
					obj.name = "_google-analitics";
					Current = obj.GetComponent<GoogleAnaliticsComponent>();
				}
			}
			return Current;
		}
	}

	void Awake() {
		// The object survives scene loads. Each Awake takes over Current, so the component that
		// awoke most recently is the one Instance returns.
		DontDestroyOnLoad(this);
		Current = this;
	}

	void Start() {
		DebugTimer.StartRecording();
	}

	//google analytics

	public void LogEvent(string category, string action, string label, long value = 0) {
		// Each logging method checks for a GoogleAnalyticsV3 instance first, so calls made before
		// it exists are dropped with a warning rather than queued.
		if (GoogleAnalyticsV3.getInstance()) {
			GoogleAnalyticsV3.getInstance().LogEvent(category, action, label, value);
			GameConsole.LogFormat("GoogleAnalyticsV3.LogEvent({0}, {1}, {2}, {3})", category, action, label, value);
		} else {
			GameConsole.LogWarning("GoogleAnalyticsV3 NOT INITIALIZED!");
		}
	}

	public void LogScreen(string title) {
		if (GoogleAnalyticsV3.getInstance()) {
			GoogleAnalyticsV3.getInstance().LogScreen(title);
			GameConsole.LogFormat("GoogleAnalyticsV3.LogScreen({0})", title);
		} else {
			GameConsole.LogWarning("GoogleAnalyticsV3 NOT INITIALIZED!");
		}
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) {
		if (GoogleAnalyticsV3.getInstance()) {
			GoogleAnalyticsV3.getInstance().LogTransaction(transID, affiliation, revenue, tax, shipping);
			GameConsole.LogFormat("GoogleAnalyticsV3.LogScreen({0}, {1}, {2}, {3}, {4})", transID, affiliation, revenue, tax, shipping);
		} else {
			GameConsole.LogWarning("GoogleAnalyticsV3 NOT INITIALIZED!");
		}
	}
}
