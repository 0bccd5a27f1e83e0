// The host's typed commands: a person plays the program through them (and the tests do the same).
//   wait [N]         run N frames (1)            sec S        run S seconds of frames
//   tap NAME         tap the active object of that name (its tk2dUIItem click, its uGUI button/toggle, its pointer-click handler, or a touch on its 2D collider)
//   drag A B         press on A, hold, move onto B, lift   type NAME TEXT   type into an input field (or the OnGUI text field NAME draws)
//   hold NAME S      press on NAME, hold S seconds, lift
//   screen           print the active objects' texts and OnGUI's       scene            print the loaded scene
//   key K            hold key K for one frame    mouse X Y [down|up]   move, press or lift the mouse at a screen point
//   gui LABEL        click the OnGUI button of that label on the next frame
//   console [CMD]    open the debug console, or run a console command (reset, tutorial off, scene Map, battle Q E P, win...)
//   opponent join NAME | ready [off] | chat TEXT | leave     the other PvP player (user NAME) joins the lobby or your room, marks ready, sends a chat (its moves), leaves
//   quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class HostCommands
{
	/// <summary>Starts the program at the given scene (scene 0 when null) and runs one frame.</summary>
	public static void Start(string scene = null)
	{
		SceneBuilder.Install();
		if (scene == null) Application.LoadLevel(0); else Application.LoadLevel(scene);
		Host.Frame();
	}

	/// <summary>Runs every command of the input; what it prints goes to the output.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while ((line = input.ReadLine()) != null)
			if (!Execute(line, output))
				break;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		// At most three words, and the third keeps its spaces: "type Name hello world" gives
		// ["type", "Name", "hello world"]. Runs of spaces between the first words are dropped.
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing, and reading goes on.
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "quit": return false;
			// A count that is not a number throws out of Execute and so out of Run; only tap and
			// console catch.
			case "wait": Host.Run(arg == null ? 1 : int.Parse(arg)); break;
			// Invariant culture reads "0.5" the same whatever the machine's locale.
			case "sec": Host.Run(Frames(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture))); break;
			case "tap":
				try { Tap(Find(arg, output)); }
				catch (Exception e) { Debug.LogException(e); }	// as Unity's player logs a script's exception and plays on
				Host.Frame();
				break;
			// A missing second name gives null, and Drag then does nothing.
			case "drag": Drag(Find(arg, output), Find(words.Length > 2 ? words[2] : null, output)); break;
			// Without a time the hold lasts one second.
			case "hold": Hold(Find(arg, output), float.Parse(words.Length > 2 ? words[2] : "1", System.Globalization.CultureInfo.InvariantCulture)); break;
			case "type": Type(Find(arg, output), words.Length > 2 ? words[2] : ""); Host.Frame(); break;
			// Key names match without case: "key space" is KeyCode.Space.
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
			// The third word holds Y and any state, so it is split again: "mouse 10 20 down" gives
			// x 10, y 20, state down. Without Y this throws.
			case "mouse": string[] m = words[2].Split(' '); Mouse(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m[0], System.Globalization.CultureInfo.InvariantCulture), m.Length > 1 ? m[1] : null); break;
			case "console":
				// Substring(8) drops "console " and keeps the command's own spacing.
				try { if (arg == null) SceneBuilder.OpenConsole(); else output.WriteLine(GameConsole.Instance.execute(line.Trim().Substring(8))); }
				catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
				Host.Frame();
				break;
			// The label is the rest of the line: "gui Play Now" clicks "Play Now".
			case "gui": Host.GuiClick = line.Trim().Substring(4).Trim(); Host.Frame(); break;
			case "opponent": Opponent(arg, words.Length > 2 ? words[2] : null); Host.Frame(); break;
			case "screen": foreach (string t in Texts()) output.WriteLine(t); break;
			case "scene": output.WriteLine(Application.loadedLevelName); break;
			default: output.WriteLine("unknown command: " + words[0]); break;
		}
		return true;
	}

	static void Opponent(string what, string rest)
	{
		var warp = com.shephertz.app42.gaming.multiplayer.client.WarpClient.GetInstance();
		switch (what)
		{
			case "join": warp.OpponentJoin(rest); break;
			// Any word but off, or none at all, marks the opponent ready; an unknown first word
			// does nothing.
			case "ready": warp.OpponentReady(rest != "off"); break;
			case "chat": warp.OpponentChat(rest); break;
			case "leave": warp.OpponentLeave(); break;
		}
	}

	static IEnumerable<GameObject> Active()
	{
		// Every object has a Transform, so this lists all of them; activeInHierarchy also drops
		// those under an inactive parent.
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
	}

	static GameObject Find(string name, TextWriter output)
	{
		// When several active objects share a name, the first one FindObjectsOfType gives wins.
		GameObject go = Active().FirstOrDefault(g => g.name == name);
		// A null name prints nothing, since the caller gave no name.
		if (go == null && name != null) output.WriteLine("no active object named " + name);
		return go;
	}

	static Vector2 ScreenPoint(GameObject go)
	{
		Camera cam = Camera.main;
		// Without a main camera, the world position is used as the screen point.
		return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
	}

	static void Tap(GameObject go)
	{
		if (go == null) return;
		// Only the first kind found is used: an object with both a tk2dUIItem and a Button gets
		// only the tk2d press.
		var item = go.GetComponent<tk2dUIItem>();
		if (item != null) { item.Press(ScreenPoint(go)); item.Lift(); return; }
		var button = go.GetComponent<UnityEngine.UI.Button>();
		if (button != null) { button.Press(); return; }
		var toggle = go.GetComponent<UnityEngine.UI.Toggle>();
		if (toggle != null) { toggle.Press(); return; }
		var clicked = go.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>();
		if (clicked != null) { clicked.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { position = ScreenPoint(go) }); return; }
		// An object with none of these and no 2D collider takes no tap.
		if (go.GetComponent<Collider2D>() == null) return;
		Input.SetTouch(new Touch { position = ScreenPoint(go), phase = TouchPhase.Began });
		// The touch begins, one frame runs, then it ends; Execute runs the frame that sees the
		// end.
		Host.Frame();
		Input.SetTouch(new Touch { position = ScreenPoint(go), phase = TouchPhase.Ended });
	}

	/// <summary>
	/// Rounds up: 0.25 s at 0.1 s a frame is 3 frames, and zero seconds is 0 frames.
	/// </summary>
	static int Frames(float seconds) { return Mathf.CeilToInt(seconds / Host.FrameTime); }

	static void Hold(GameObject go, float seconds)
	{
		// Only a tk2dUIItem can be held; other objects are ignored.
		var item = go == null ? null : go.GetComponent<tk2dUIItem>();
		if (item == null) return;
		item.Press(ScreenPoint(go));
		Host.Run(Frames(seconds));
		item.Lift();
		Host.Frame();
	}

	// A finger rests on A a moment, slides onto B (leaving A: OnUp) and lifts there (OnRelease, no click on A).
	// On a uGUI object: pointer down on A, a drag by the way from A to B, pointer up a moment later.
	static void Drag(GameObject from, GameObject to)
	{
		if (from == null || to == null) return;
		var item = from.GetComponent<tk2dUIItem>();
		if (item == null)
		{
			// One event carries the whole move as its delta, and pointer up goes to A, not B.
			var e = new PointerEventData(null) { position = ScreenPoint(from), delta = ScreenPoint(to) - ScreenPoint(from) };
			ExecuteEvents.Execute<IPointerDownHandler>(from, e, (h, d) => h.OnPointerDown(e));
			ExecuteEvents.Execute<IDragHandler>(from, e, (h, d) => h.OnDrag(e));
			Host.Run(Frames(0.2f));
			ExecuteEvents.Execute<IPointerUpHandler>(from, e, (h, d) => h.OnPointerUp(e));
			Host.Frame();
			return;
		}
		item.Press(ScreenPoint(from));
		Host.Run(Frames(0.2f));
		item.Move(ScreenPoint(to));
		Host.Frame();
		item.Exit();
		item.Release();
		Host.Frame();
	}

	static void Key(KeyCode k)
	{
		// The key is held for one frame, and the typed text is its name in lower case, so "key A"
		// types "a".
		Input.SetKey(k, true, k.ToString().ToLower());
		Host.Frame();
		Input.SetKey(k, false, null);
	}

	/// <summary>
	/// The object the mouse went down on: up and drag go to it even after the mouse has left it.
	/// With none, drag and up send nothing.
	/// </summary>
	static GameObject mouseDownOn;

	// Unity sends OnMouseDown/Drag/Up/UpAsButton to the object whose collider is under the mouse.
	static void Mouse(float x, float y, string state)
	{
		var p = new Vector3(x, y, 0);
		// Without a state only the position moves; button 0 is the left button.
		if (state == null) Input.mousePosition = p; else Input.SetMouse(0, state == "down", p);
		Vector2 w = Camera.main != null ? (Vector2)Camera.main.ScreenToWorldPoint(p) : (Vector2)p;
		// The first active object with an enabled 2D collider under the point wins, in
		// FindObjectsOfType order, not by depth.
		GameObject over = Active().FirstOrDefault(g => g.GetComponents<Collider2D>().Any(c => c.enabled && c.OverlapPoint(w)));
		if (state == "down") { mouseDownOn = over; Send(over, "OnMouseDown"); }
		else if (state == "up")
		{
			Send(mouseDownOn, "OnMouseUp");
			// UpAsButton fires only when the mouse is lifted over the object it went down on.
			if (over == mouseDownOn) Send(over, "OnMouseUpAsButton");
			mouseDownOn = null;
		}
		else Send(mouseDownOn, "OnMouseDrag");
		Host.Frame();
	}

	static void Send(GameObject go, string message)
	{
		// DontRequireReceiver: an object without that method is not an error.
		if (go != null) go.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
	}

	static void Type(GameObject go, string text)
	{
		var field = go == null ? null : go.GetComponent<UnityEngine.UI.InputField>();
		if (field != null) field.Type(text);
		var ae = go == null ? null : go.GetComponent<AEInputField>();
		// An object with neither kind of field passes the text on to the OnGUI text field drawn
		// under that name.
		if (go != null && field == null && ae == null) Host.GuiTyped = text;
		if (ae == null) return;
		// The field is focused by a tap, then Backspace is held until it is empty or shows its
		// placeholder (at most 1000 frames), then the text is typed in one go.
		Tap(go);
		Input.SetKey(KeyCode.Backspace, true, null);
		for (int n = 0; n < 1000 && ae.text.Length > 0 && ae.text != ae.place_holder; n++) Host.Frame();
		Input.SetKey(KeyCode.Backspace, false, null);
		Input.SetKey(KeyCode.None, true, text);
		Input.SetKey(KeyCode.None, false, null);
	}

	/// <summary>The texts the active objects show, and those drawn by OnGUI.</summary>
	public static List<string> Texts()
	{
		var texts = new List<string>();
		foreach (GameObject g in Active())
		{
			foreach (var t in g.GetComponents<TMPro.TextMeshPro>()) texts.Add(t.text);
			foreach (var t in g.GetComponents<UnityEngine.UI.Text>()) texts.Add(t.text);
			foreach (var t in g.GetComponents<tk2dTextMesh>()) texts.Add(t.text);
			foreach (var t in g.GetComponents<TextMesh>()) texts.Add(t.text);
		}
		// OnGUI texts come after the objects' texts; null and empty texts are dropped.
		return texts.Concat(Host.GuiTexts).Where(t => !string.IsNullOrEmpty(t)).ToList();
	}
}
