// Stand-in: the part of the Unity player that the host (example/) and the tests drive.
// Not a Unity API. It runs frames, hands Application.LoadLevel to the scene loader that
// the host gives it, and lets other stand-ins (App42) deliver their answers on a frame.
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Builds the scene of the given name (set by the host from the program's start code).</summary>
		public static Action<string> SceneLoader;

		/// <summary>Scene names by build index, for Application.LoadLevel(int).</summary>
		public static string[] Scenes = new string[0];

		/// <summary>Runs at the start of every frame, before any Update.</summary>
		public static event Action BeforeFrame;

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			if (BeforeFrame != null)
				BeforeFrame();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}
	}
}
