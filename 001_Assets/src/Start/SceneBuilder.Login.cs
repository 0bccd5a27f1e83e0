/*
 * Builds the login scene and registers the assets its boot needs. Build_scene_login makes the
 * scene root, a Flowgraph root that runs the graph BootGraph wires, a screen fader and a popup
 * canvas holding a hidden connection-error dialog. BootGraph creates nodes through AddNode and
 * joins them with Link, so a node runs when the output linked to its Sync input fires, or reads a
 * value from a linked output. The failure outputs of the requests up to login and register all
 * lead to the one dialog. Register_Boot registers the analytics, request-overlay and load-panel
 * prefabs, the music player, a blank balance asset and the version asset.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using flowgraph.nodes.common;
using flowgraph.nodes.analitics;
using flowgraph.nodes.cloud;
using flowgraph.nodes.saga.requests;
using flowgraph.nodes.saga.data;
using flowgraph.nodes.saga.music;
using flowgraph.nodes.saga.ui;
using flowgraph.nodes.saga.animation;
using flowgraph.nodes.saga.scene;
using Cloud = flowgraph.nodes.saga.cloud;

// Scene scene_login (scene 0): the boot flowgraph (server info and version, language, balance, resources,
// items, login or register, then Map), the popup with the boot's error dialog and the screen fader.
public static partial class SceneBuilder
{
	/// <summary>The App42 keys the boot's Init node hands to Saga.Cloud (settings of the stand-in services).</summary>
	public const string App42ApiKey = "stand-in-key", App42SecretKey = "stand-in-secret";

	static void Build_scene_login()
	{
		Root("scene_login", typeof(IScene));
		Root("Flowgraph", typeof(Flowgraph)).GetComponent<Flowgraph>().graph = BootGraph();

		var overlay = Root("Image-Overlay-Scene", typeof(Image), typeof(FadeScreenAnimation)).GetComponent<FadeScreenAnimation>();
		overlay.image = overlay.GetComponent<Image>();
		overlay.baseColor = new Color(0, 0, 0, 0);

		var popups = Root("Canvas-Popups", typeof(Canvas), typeof(PanelManager)).GetComponent<PanelManager>();
		popups.fader = Child<FadeScreenAnimation>(popups.gameObject, "Image-Overlay-Popups");
		popups.fader.image = popups.fader.gameObject.AddComponent<Image>();
		// The dialog's popUpId is its object name, the same string BootGraph passes to GDialog.
		// Its animator's OnClosing event calls hide2, and the dialog starts inactive.
		GameObject dialog = Child(popups.gameObject, "popUpConnectionError", typeof(CanvasGroup), typeof(Animator), typeof(PanelDialog));
		dialog.GetComponent<PanelDialog>().popUpId = dialog.name;
		dialog.GetComponent<Animator>().clipEvents["OnClosing"] = "hide2";
		dialog.SetActive(false);
		Child(dialog, "txt_description", typeof(Text), typeof(TextWithStringID)).GetComponent<TextWithStringID>().stringId = "txt_msg_request_failure";
		Child(Child(dialog, "bt_retry", typeof(Button), typeof(PanelButton)), "label", typeof(Text), typeof(TextWithStringID)).GetComponent<TextWithStringID>().stringId = "txt_bt_retry";

		// Creates the load panel only when UILoadPanel.Current is null, so an existing one is
		// reused.
		if (UILoadPanel.Current == null)
			UILoadPanel.CreateSelf();
	}

	/// <summary>
	/// Creates a node asset of type T and titles it, using the type's name when no title is given.
	/// It then sorts the node's inputs and outputs, sets the node's graph and adds it to g's node
	/// list. Link finds ports by their own titles, not by node titles.
	/// </summary>
	public static T AddNode<T>(Graph g, string title = null) where T : Node
	{
		T n = ScriptableObject.CreateInstance<T>();
		n.title = title ?? typeof(T).Name;
		n.sortInputs();
		n.sortOutputs();
		n.graph = g;
		g.nodes.Add(n);
		return n;
	}

	/// <summary>Links an output of a to an input of b: a sync link (input "Sync"), or a value b reads from a.</summary>
	public static void Link(Node a, string output, Node b, string input = "Sync")
	{
		// Finds both ports by title and links them by Id, so the titles passed in must match the
		// ones the node declares exactly.
		a.Link(b, a.getOutputByTitle(output).Id, b.getInputByTitle(input).Id);
	}

	/// <summary>
	/// A node that sets the load panel's progress to ratio when fired; BootGraph steps it through
	/// 0.2, 0.4, 0.6, 0.8 and 1 as requests finish.
	/// </summary>
	static SetUILoadPanelProgress Progress(Graph g, float ratio)
	{
		var p = AddNode<SetUILoadPanelProgress>(g);
		p.ratio = ratio;
		return p;
	}

	/// <summary>The boot graph (nodes.md §6): a failed step shows the error dialog, whose Retry restarts the graph.</summary>
	static Graph BootGraph()
	{
		Graph g = ScriptableObject.CreateInstance<Graph>();
		g.name = "boot";

		// One dialog node is shared by the failure outputs below; GIfOk's OnTrue output fires
		// Restart.
		var dialog = GDialog(g, "popUpConnectionError");
		Link(GIfOk(g, dialog), "OnTrue", AddNode<Restart>(g), "Sync");

		var init = AddNode<App42Cloud>(g, "Init");
		// Init's keys are written straight into its input ports' Value instead of being linked
		// from another node.
		init.getInputByTitle("apiKey").Value = App42ApiKey;
		init.getInputByTitle("secretKey").Value = App42SecretKey;
		// Start fires Init. Only Init's OnSuccess continues, logging the game start and the system
		// info before waiting for internet.
		Link(AddNode<Start>(g), "Sync", init, "Sync");
		Link(init, "OnFailed", dialog, "Sync");
		var gameStart = AddNode<LogEventGameStart>(g);
		Link(init, "OnSuccess", gameStart, "Sync");
		var systemInfo = AddNode<LogEventSystemInfo>(g);
		Link(gameStart, "Sync", systemInfo, "Sync");
		var internet = AddNode<WaitForInternet>(g);
		Link(systemInfo, "Sync", internet, "Sync");

		var serverInfo = AddNode<flowgraph.nodes.saga.requests.RequestServerInfo>(g);
		Link(internet, "OnHaveInternet", serverInfo, "Sync");
		Link(serverInfo, "OnFailed", dialog, "Sync");
		// RequestLanguage reloads PlayerInfo (a new ClientInfo), so the server info is set after it
		var langUpToDate = AddNode<IsTableUpToDate>(g);
		langUpToDate.tableName = "lang";
		// The server info output feeds three nodes as a value: the lang table check, the mark and
		// the final set.
		Link(serverInfo, "serverInfo", langUpToDate, "serverInfo");
		Link(serverInfo, "OnFinished", Progress(g, 0.2f), "Sync");
		// After server info, progress goes to 0.2 and the lang table is checked. OnUpToDate goes
		// straight to setServerInfo. OnOutDated fetches the language, then marks the table up to
		// date, and that mark's Sync also reaches setServerInfo.
		Link(serverInfo, "OnFinished", langUpToDate, "Sync");
		var language = AddNode<Cloud.RequestLanguage>(g);
		Link(langUpToDate, "OnOutDated", language, "Sync");
		Link(language, "OnFailed", dialog, "Sync");
		var langMark = AddNode<MarkTableUpToDate>(g);
		langMark.tableName = "lang";
		Link(serverInfo, "serverInfo", langMark, "serverInfo");
		Link(language, "OnSuccess", langMark, "Sync");
		var setServerInfo = AddNode<SetOrUpdateServerInfo>(g);
		Link(serverInfo, "serverInfo", setServerInfo, "serverInfo");
		Link(langUpToDate, "OnUpToDate", setServerInfo, "Sync");
		// The two branches join here, so setServerInfo runs after the language reload whenever one
		// was needed.
		Link(langMark, "Sync", setServerInfo, "Sync");

		var balance = AddNode<Cloud.RequestBalance>(g);
		Link(setServerInfo, "Sync", Progress(g, 0.4f), "Sync");
		// Balance, resources and items load in a chain. Each success raises the progress (0.4,
		// 0.6, 0.8) and starts the next request, and the items success sets it to 1.
		Link(setServerInfo, "Sync", balance, "Sync");
		Link(balance, "OnFailed", dialog, "Sync");
		var resources = AddNode<Cloud.RequestResources>(g);
		Link(balance, "OnSuccess", Progress(g, 0.6f), "Sync");
		Link(balance, "OnSuccess", resources, "Sync");
		Link(resources, "OnFailed", dialog, "Sync");
		var items = AddNode<Cloud.RequestItems>(g);
		Link(resources, "OnSuccess", Progress(g, 0.8f), "Sync");
		Link(resources, "OnSuccess", items, "Sync");
		Link(items, "OnFailed", dialog, "Sync");

		// GetUserEx splits the flow: OnOldUser logs in with the user name and password it outputs,
		// and OnNewUser registers with them.
		var user = AddNode<GetUserEx>(g);
		Link(items, "OnSuccess", Progress(g, 1f), "Sync");
		Link(items, "OnSuccess", user, "Sync");
		var unmute = AddNode<UnMuteMusic>(g);

		var login = AddNode<Cloud.RequestLogin>(g);
		Link(user, "userName", login, "userName");
		Link(user, "userPass", login, "userPass");
		Link(user, "OnOldUser", login, "Sync");
		Link(login, "OnLoginFailed", dialog, "Sync");
		var loginPlayer = AddNode<SetPlayerId>(g);
		Link(login, "playerId", loginPlayer, "playerId");
		Link(login, "OnLoginSuccess", loginPlayer, "Sync");
		// Only the login path reaches UnMuteMusic, and through it the fade to Map; the register
		// path ends in the tutorial battle.
		Link(loginPlayer, "Sync", unmute, "Sync");

		var register = AddNode<Cloud.RequestRegister>(g);
		Link(user, "userName", register, "userName");
		// The register node's password input is titled userPassword, unlike the login node's
		// userPass.
		Link(user, "userPass", register, "userPassword");
		Link(user, "OnNewUser", register, "Sync");
		Link(register, "OnRegisterFailed", dialog, "Sync");
		var registerPlayer = AddNode<SetPlayerId>(g);
		Link(register, "playerId", registerPlayer, "playerId");
		Link(register, "OnRegisterSuccess", registerPlayer, "Sync");
		var registerUser = AddNode<SetUserId>(g);
		Link(register, "userId", registerUser, "userId");
		// A new account stores its player id, then its user id, and only then is the tutorial
		// battle requested.
		Link(registerPlayer, "Sync", registerUser, "Sync");
		// a new player starts in the first tutorial battle (BattleScene.tutorial1's quest); its end sets State_03_001 for the Map
		var tutorial = AddNode<Cloud.RequestSpecificBattle>(g);
		tutorial.getInputByTitle("questId").Value = "adcbcd64-6664-4f85-829f-310bc722fcdb";
		tutorial.getInputByTitle("subQuestId").Value = "334006cd-e478-4ce0-9a0a-c12212ab1bb5";
		// The tutorial request takes the player id straight from the register node's output, not
		// from SetPlayerId.
		Link(register, "playerId", tutorial, "playerId");
		Link(registerUser, "Sync", tutorial, "Sync");
		var battle = AddNode<PvPEnterBattle>(g);
		// The battle info the request returns is handed as a value to PvPEnterBattle, which is
		// fired by the same OnSuccess.
		Link(tutorial, "battleInfo", battle, "battleInfo");
		Link(tutorial, "OnSuccess", battle, "Sync");

		// the Facebook branch (nodes.md §6.9): sign-in is not rebuilt, its nodes fail at once; the failure goes to the analytics log
		var fbInit = AddNode<flowgraph.nodes.facebook.Init>(g, "Facebook.Init");
		// The Facebook branch and the hide-and-fade chain both start from UnMuteMusic's Sync.
		Link(unmute, "Sync", fbInit, "Sync");
		var fbCheck = AddNode<flowgraph.nodes.facebook.CheckLogin>(g, "Facebook.CheckLogin");
		Link(fbInit, "OnSuccess", fbCheck, "Sync");
		var fbLogin = AddNode<flowgraph.nodes.facebook.Login>(g, "Facebook.Login");
		Link(fbCheck, "OnDoLogin", fbLogin, "Sync");
		var fbUser = AddNode<GetUserId>(g);
		Link(fbLogin, "OnSuccess", fbUser, "Sync");
		var fbUpdate = AddNode<Cloud.RequestUpdateUserFacebookId>(g);
		Link(fbUser, "userId", fbUpdate, "userId");
		Link(fbLogin, "userId", fbUpdate, "fbUserId");
		// After a Facebook login, the stored user id and the Facebook user id are sent together to
		// update the account, once GetUserId succeeds.
		Link(fbUser, "OnSuccess", fbUpdate, "Sync");
		var fbFailed = AddNode<LogEvent>(g);
		fbFailed.category = "facebook";
		fbFailed.action = "failed";
		// A failure of Init or of Login logs one event with category facebook and action failed.
		Link(fbInit, "OnFailed", fbFailed, "Sync");
		Link(fbLogin, "OnFailed", fbFailed, "Sync");

		var hide = AddNode<HideLoadPanel>(g);
		Link(unmute, "Sync", hide, "Sync");
		var fade = AddNode<FadeScreen>(g);
		fade.time = 0.5f;
		// The load panel is hidden, the screen fades over half a second, and the fade's OnFinished
		// changes the scene to Map.
		Link(hide, "Sync", fade, "Sync");
		var map = AddNode<ChangeScene>(g);
		map.sceneId = ESceneIDs.Map;
		Link(fade, "OnFinished", map, "Sync");
		return g;
	}

	/// <summary>The prefabs and assets the boot and the request layer load: analytics, the request overlay
	/// with its error and update panels, the load panel, the music player and the client's version.</summary>
	static void Register_Boot()
	{
		// Components are added after Prefab registers the object, so the registered object carries
		// them.
		GameObject ga = Prefab("_google-analitics");
		ga.AddComponent<GoogleAnalyticsV3>();
		ga.AddComponent<GoogleAnaliticsComponent>();

		// The request overlay is made with new GameObject instead of Prefab, and is registered
		// under its own name only after its children are wired.
		GameObject req = new GameObject("_SagaRequestComponent");
		req.AddComponent<SagaRequestComponent>();
		var error = req.AddComponent<UIErrorPanel>();
		error.canvas = req.AddComponent<Canvas>();
		error.canvasGroup = Child<CanvasGroup>(req, "canvas");
		error.overlay = Child<Image>(req, "overlay");
		error.textTooltip = Child<Text>(req, "tooltip");
		error.panelConnecting = Child<CanvasGroup>(req, "connecting");
		error.panelNetworkError = Child<UIPanelRequestError>(req, "popUpError");
		error.panelNetworkError.textDescription = Child<Text>(error.panelNetworkError.gameObject, "description");
		error.panelNetworkError.buttonRetry = Child<Button>(error.panelNetworkError.gameObject, "bt_request_retry");
		error.panelNetworkError.buttonRestart = Child<Button>(error.panelNetworkError.gameObject, "bt_request_restart");
		// Both error panels start inactive in the prefab.
		error.panelNetworkError.gameObject.SetActive(false);
		error.panelNetworkUpdate = Child<UIPanelRequestUpdate>(req, "popUpError-Update");
		error.panelNetworkUpdate.textDescription = Child<Text>(error.panelNetworkUpdate.gameObject, "description");
		error.panelNetworkUpdate.buttonUpdate = Child<Button>(error.panelNetworkUpdate.gameObject, "bt_update");
		error.panelNetworkUpdate.gameObject.SetActive(false);
		Resources.Register(req.name, req);
		// Its Awake wires the panels' buttons on each instance of this prefab.
		req.AddComponent<UIErrorPanelButtons>();

		GameObject load = new GameObject("_load-panel");
		var lp = load.AddComponent<UILoadPanel>();
		lp.visible = true;
		lp.canvas = load.AddComponent<Canvas>();
		lp.animator = load.AddComponent<Animator>();
		lp.overlay = Child<Image>(load, "overlay");
		lp.itemInfo = Child<UILoadPanelItemInfo>(load, "itemInfo");
		lp.itemInfo.animator = lp.itemInfo.gameObject.AddComponent<Animator>();
		lp.itemInfo.textDescription = Child<Text>(lp.itemInfo.gameObject, "description");
		lp.itemInfo.imageIcon = Child<Image>(lp.itemInfo.gameObject, "icon");
		lp.progressBar = Child<UILoadPanelProgressBar>(load, "progressBar");
		lp.progressBar.gameObject.AddComponent<Animator>();
		lp.progressBar.imageSlider = Child<Image>(lp.progressBar.gameObject, "slider");
		lp.progressBar.group = lp.progressBar.gameObject.AddComponent<CanvasGroup>();
		lp.progressBarContinuous = Child(load, "progressBarContinuous");
		lp.version = Child(load, "version");
		lp.logo = Child(load, "logo");
		Resources.Register(load.name, load);

		GameObject music = Prefab("_BackgroundMusic");
		var bm = music.AddComponent<BackgroundMusic>();
		bm.animator = music.AddComponent<Animator>();
		bm.audioSources = new[] { Child<AudioSource>(music, "source0"), Child<AudioSource>(music, "source1") };
		// Seven clips named music0 to music6, each with a length of 60.
		bm.audioClips = new AudioClip[7];
		for (int i = 0; i < bm.audioClips.Length; i++)
			bm.audioClips[i] = new AudioClip { name = "music" + i, length = 60 };
		bm.mainMixer = new AudioMixer();
		// The three snapshots all share the one mixer.
		bm.snapshotDefault = new AudioMixerSnapshot { audioMixer = bm.mainMixer };
		bm.snapshotPaused = new AudioMixerSnapshot { audioMixer = bm.mainMixer };
		bm.snapshotLoading = new AudioMixerSnapshot { audioMixer = bm.mainMixer };

		// the balance table the battle slots are handed (nothing reads a cell of it yet): blank
		Resources.Register("balance", ScriptableObject.CreateInstance<BalanceAsset>());

		var version = ScriptableObject.CreateInstance<VersionAsset>();
		// Registered as version 1.0, build 0.
		version.MajorVersion = 1;
		version.MinorVersion = 0;
		version.Build = 0;
		Resources.Register("version", version);
	}
}

/// <summary>Start code: the error panel's Retry, Restart and Update buttons call the panel they belong to, as the prefab's
/// persistent listeners did (the panel shown is a clone, and a clone gets no runtime listeners).</summary>
public class UIErrorPanelButtons : MonoBehaviour
{
	/// <summary>
	/// Wires Retry, Restart and Update to the UIErrorPanel on the same object each time an instance
	/// wakes.
	/// </summary>
	void Awake()
	{
		var error = GetComponent<UIErrorPanel>();
		error.panelNetworkError.buttonRetry.onClick.AddListener(error.OnErrorPanelRetry);
		error.panelNetworkError.buttonRestart.onClick.AddListener(error.OnErrorPanelRestart);
		error.panelNetworkUpdate.buttonUpdate.onClick.AddListener(error.OnUpdate);
	}
}
