// The host: plays Unity's player. It hands the program's scene loading to the Unity
// stand-in and runs frames.
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Run(1);
	}
}
