// The host: plays Unity's player. It hands the program's scene loading to the Unity stand-in,
// loads scene 0 (or the scene named on the command line), and reads typed commands (HostCommands).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		// the stand-in servers keep the players they know from one run to the next, as the real ones do
		GameServer.Server.KeepState(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "saga-server.json"));
		HostCommands.Start(args.Length > 0 ? args[0] : null);
		HostCommands.Run(Console.In, Console.Out);
		UnityEngine.PlayerPrefs.Save();	// as Unity's player writes the prefs when it quits
	}
}
