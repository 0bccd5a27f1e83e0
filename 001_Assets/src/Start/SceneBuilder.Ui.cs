using UnityEngine;

// The prefabs of the UI building blocks that the code loads by path.
public static partial class SceneBuilder
{
	static void Register_Ui()
	{
		var notifier = new GameObject("red_notifier");
		notifier.SetActive(false);
		notifier.AddComponent<RedNotifier>().lb_count = Child<TMPro.TextMeshPro>(notifier, "lb_count");
		Resources.Register("red_notifier", notifier);
		notifier.SetActive(true);
	}
}
