using UnityEngine;

// The prefabs of the UI building blocks that the code loads by path.
public static partial class SceneBuilder
{
	static void Register_Ui()
	{
		GameObject notifier = Prefab("red_notifier");
		notifier.AddComponent<RedNotifier>().lb_count = Child<TMPro.TextMeshPro>(notifier, "lb_count");
	}
}
