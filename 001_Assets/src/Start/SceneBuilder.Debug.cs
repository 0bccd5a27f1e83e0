using UnityEngine;
using UnityEngine.UI;

// The developers' tools: the debug-timer prefab the code loads, and the debug console
// (ConsolePanelAdvanced with its replay panel), an object of its own kept across scenes, opened by the host.
public static partial class SceneBuilder
{
	static readonly string[] consoleCommands = { "debug", "debug-targets", "debug-conditional-actions", "debug-effects", "reset", "tutorialoff", "tutorialon", "login", "map", "adventures", "battle", "replay", "pvp" };

	static void Register_Debug()
	{
		Prefab("_DebugTimer").AddComponent<DebugTimer>();
	}

	/// <summary>Opens the debug console (made on its first opening, kept across scenes) and shows its advanced panel.</summary>
	public static ConsolePanelAdvanced OpenConsole()
	{
		if (PanelManager.findAllDialogs("popUpAdvanced") == null)
		{
			roots.Clear();
			GameObject console = Root("DebugConsole", typeof(PanelManager));
			Object.DontDestroyOnLoad(console);
			var manager = console.GetComponent<PanelManager>();
			manager.isMain = false;
			manager.fader = Child<FadeScreenAnimation>(console, "fader");
			manager.fader.image = Child<Image>(manager.fader.gameObject, "image");

			var advanced = Panel<ConsolePanelAdvanced>(console, "popUpAdvanced");
			// the commands on the first page, the debug flags' toggles on the second; a tab per page
			advanced.pages = new[] { Child(advanced.gameObject, "page0"), Child(advanced.gameObject, "page1") };
			advanced.toggleDebugTargets = Child<Toggle>(advanced.pages[1], "toggleDebugTargets");
			advanced.toggleDebugConditions = Child<Toggle>(advanced.pages[1], "toggleDebugConditions");
			advanced.toggleDebugEffects = Child<Toggle>(advanced.pages[1], "toggleDebugEffects");
			advanced.toggleDebugOther = Child<Toggle>(advanced.pages[1], "toggleDebugOther");
			advanced.tabs = new Toggle[advanced.pages.Length];
			for (int i = 0; i < advanced.tabs.Length; i++)
			{
				int page = i;
				advanced.tabs[i] = Child<Toggle>(advanced.gameObject, "tab" + i);
				advanced.tabs[i].onValueChanged.AddListener(() => advanced.setPage(page));
			}
			advanced.tabs[0].isOn = true;
			advanced.setPage(0);
			Fill(advanced, Camera.main, 1);
			foreach (string c in consoleCommands)
			{
				string command = c;
				Child<Button>(advanced.pages[0], command).onClick.AddListener(() => advanced.ExecuteCommand(command));
			}
			Child<Button>(advanced.gameObject, "Close").onClick.AddListener(advanced.Close);

			var replays = Panel<UIPanelLoadReplay>(console, "popUpReplayConsole");
			replays.inputTitle = Child<InputField>(replays.gameObject, "inputTitle");
			replays.inputEmail = Child<InputField>(replays.gameObject, "inputEmail");
			replays.buttonSave = Child<Button>(replays.gameObject, "Save");
			replays.buttonSave.onClick.AddListener(replays.saveCurrentReplay);
			replays.spawner = Child<UISpawner>(replays.gameObject, "replays");
			Child<Button>(replays.gameObject, "Back").onClick.AddListener(replays.hideDialog);
			var item = new GameObject("replay");
			item.AddComponent<UIReplay>().textTitle = Child<Text>(item, "title");
			Child<Button>(item, "remove");
			item.AddComponent<ReplayRemoveButton>();
			Resources.Register("_replay-item", item);
			replays.spawner.prefab = item;
			console.SetActive(true);
			roots.Clear();
		}
		GameConsole.Instance.Visible = true;
		return (ConsolePanelAdvanced)PanelManager.showAllDialogs("popUpAdvanced");
	}

	static T Panel<T>(GameObject manager, string id) where T : PanelPopUpHelper
	{
		T panel = Child<T>(manager, id);
		panel.popUpId = id;
		panel.gameObject.AddComponent<Animator>().clipEvents["OnClosing"] = "hide2";
		panel.gameObject.SetActive(false);
		return panel;
	}
}

/// <summary>Start code: a replay row's remove button calls the row's UIReplay.OnRemove, as the prefab's listener does in each clone.</summary>
public class ReplayRemoveButton : MonoBehaviour
{
	void Awake() { transform.Find("remove").GetComponent<Button>().onClick.AddListener(GetComponent<UIReplay>().OnRemove); }
}
