/*
 * Splits a console line into a command word and its arguments, then runs it. The built-in commands
 * are reset, tutorial and a scene switch. Any other word is looked up by reflection as a string[]
 * method returning string on the current scene. The result is logged and returned.
 */
using System.Reflection;
using UnityEngine;

public partial class GameConsole
{
	static GameConsole instance;
	public static bool isDebugOn;
	public bool Visible;

	public static GameConsole Instance { get { return instance ?? (instance = new GameConsole()); } }

	/// <summary>Runs a command: reset, tutorial on|off, scene NAME, or a `string name(string[])` function of the current scene.</summary>
	public string execute(string command)
	{
		string[] parts = command.Split(' ');
		// The first word is the command; an empty string still splits into one part, so args is
		// then empty rather than a negative length.
		string[] args = new string[parts.Length - 1];
		System.Array.Copy(parts, 1, args, 0, args.Length);
		string result;
		switch (parts[0])
		{
			case "reset":
				PlayerInfo.sharedInstance.Reset();
				UserPrefs.rewind();
				Application.LoadLevel(0);
				result = "reset";
				break;
			case "tutorial":
				// Only "off" skips to the finished step; no argument, or any other argument,
				// restarts the tutorial from the first step.
				result = TutorialManager.Instance.SkipToStep(args.Length > 0 && args[0] == "off" ? TutorialStep.State_Finished : TutorialStep.State_First).ToString();
				break;
			case "scene":
				ALTEVEL.Utils.LoadLevelAsync(args[0], false);
				result = "scene " + args[0];
				break;
			default:
				object scene = IScene.CurrentScene;
				MethodInfo f = scene != null ? scene.GetType().GetMethod(parts[0], new[] { typeof(string[]) }) : null;
				result = f != null && f.ReturnType == typeof(string) ? (string)f.Invoke(scene, new object[] { args }) : "unknown command: " + parts[0];
				break;
		}
		WriteLine(result);
		return result;
	}

	public void OnClose()
	{
		Visible = false;
	}
}
