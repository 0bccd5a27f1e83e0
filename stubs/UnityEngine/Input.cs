// Stand-in for UnityEngine input and screen: Input keeps the mouse, touches and keys that the
// host sets (edges last one frame); Screen keeps a fixed size; TouchScreenKeyboard holds typed text.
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
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3], nextDown = new bool[3], nextUp = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly Dictionary<int, int> touchSetAt = new Dictionary<int, int>();
		static bool hooked, nextAnyKey;
		static string nextString = "";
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

		static void Hook() { if (!hooked) { hooked = true; Host.BeforeFrame += EndFrame; } }

		// A frame begins: it sees the edges the host set since the last one; touches ended before it are gone.
		static void EndFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = nextDown[i]; up[i] = nextUp[i]; nextDown[i] = nextUp[i] = false; }
			anyKeyDown = nextAnyKey; nextAnyKey = false;
			inputString = nextString; nextString = "";
			touchList.RemoveAll(t => (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && touchSetAt[t.fingerId] != Time.frameCount);
		}

		/// <summary>Host: press or lift a mouse button at a screen point; the next frame sees the edge.</summary>
		public static void SetMouse(int button, bool pressed, Vector3 position)
		{
			Hook();
			mousePosition = position;
			if (pressed && !held[button]) nextDown[button] = nextAnyKey = true;
			if (!pressed && held[button]) nextUp[button] = true;
			held[button] = pressed;
		}

		/// <summary>Host: hold or let go a key; typed characters go to inputString.</summary>
		public static void SetKey(KeyCode k, bool pressed, string typed)
		{
			Hook();
			if (pressed) { nextAnyKey |= keys.Add(k); nextString += typed ?? ""; } else keys.Remove(k);
		}

		/// <summary>Host: set a touch (replaces the one with the same finger).</summary>
		public static void SetTouch(Touch t)
		{
			Hook();
			touchList.RemoveAll(x => x.fingerId == t.fingerId);
			touchList.Add(t);
			touchSetAt[t.fingerId] = Time.frameCount;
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
		public static bool fullScreen;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active = true, done;
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text }; }
	}
}
