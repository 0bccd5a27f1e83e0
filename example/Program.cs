// The host: plays Unity's player. It hands the program's scene loading to the Unity stand-in,
// loads scene 0 (or the scene named on the command line), and reads typed commands (HostCommands).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		HostCommands.Start(args.Length > 0 ? args[0] : null);
		HostCommands.Run(Console.In, Console.Out);
	}
}
