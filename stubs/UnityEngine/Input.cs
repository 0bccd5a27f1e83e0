// Stand-in for UnityEngine input and screen: Input keeps the mouse, touches and keys that the
// host sets (edges last the next frame); Screen keeps a fixed size; TouchScreenKeyboard holds typed text.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Backspace = 8, A = 97, D = 100, S = 115, W = 119 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touchList = new List<Touch>();
		static bool hooked;
		static bool fresh;
		public static Vector3 mousePosition;
		public static string inputString = "";
		public static bool anyKeyDown;
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static bool GetMouseButton(int b) { return held[b]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }

		// What the host sets after a frame ends that frame's edges first (a press then a lift are two edges, each seen by one frame).
		static void Hook() { if (!fresh) EndFrame(); fresh = true; if (!hooked) { hooked = true; Host.BeforeFrame += EndFrame; } }

		// What the host set between two frames is seen by the whole next frame, and by that frame only; a touch that began or moved then rests.
		static void EndFrame()
		{
			if (fresh) { fresh = false; return; }
			for (int i = 0; i < touchList.Count; i++)
				if (touchList[i].phase == TouchPhase.Began || touchList[i].phase == TouchPhase.Moved)
					touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
			for (int i = 0; i < 3; i++) down[i] = up[i] = false;
			anyKeyDown = false;
			inputString = "";
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
		}

		/// <summary>Host: press or lift a mouse button at a screen point; the edge is seen until the next frame ends.</summary>
		public static void SetMouse(int button, bool pressed, Vector3 position)
		{
			Hook();
			mousePosition = position;
			if (pressed && !held[button]) down[button] = anyKeyDown = true;
			if (!pressed && held[button]) up[button] = true;
			held[button] = pressed;
		}

		/// <summary>Host: hold or let go a key; typed characters go to inputString.</summary>
		public static void SetKey(KeyCode k, bool pressed, string typed)
		{
			Hook();
			if (pressed) { anyKeyDown |= keys.Add(k); inputString += typed ?? ""; } else keys.Remove(k);
		}

		/// <summary>Host: set a touch (replaces the one with the same finger).</summary>
		public static void SetTouch(Touch t)
		{
			Hook();
			touchList.RemoveAll(x => x.fingerId == t.fingerId);
			touchList.Add(t);
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 160;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active = true, done;
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text }; }
	}
}
