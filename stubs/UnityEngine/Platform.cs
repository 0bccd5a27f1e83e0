// Stand-in for UnityEngine platform services: SystemInfo from this machine, WWW reading local
// files only (anything else answers an error: nothing leaves the process; a file read opens as a blank
// AssetBundle whose main asset is an empty prefab named after it), Caching, and the immediate-mode
// GUI/Gizmos, which draw nothing: GUI keeps the frame's texts, clicks the button the host names and hands its text field what the host types.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{

	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { uint h = 2166136261; foreach (char c in Environment.MachineName) h = (h ^ c) * 16777619; return h.ToString("x8"); } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Null"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
		public static int graphicsShaderLevel { get { return 0; } }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) mainAsset = null; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	public class WWW : IDisposable
	{
		public readonly string url;
		public byte[] bytes;
		public string error;
		public bool isDone { get { return true; } }
		AssetBundle bundle;
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle != null || bytes == null) return bundle;
				var main = new GameObject(Path.GetFileNameWithoutExtension(url)) { isAsset = true };
				return bundle = new AssetBundle { name = main.name, mainAsset = main };
			}
		}

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url.Contains("://") ? null : url;
			if (path == null) error = "Cannot connect to destination host";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public void Dispose() { }
	}

	public class GUIStyle { public int fontSize; }

	public class GUISkin { public GUIStyle button = new GUIStyle(); }

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		public static bool Button(Rect r, string text)
		{
			Host.GuiTexts.Add(text);
			if (Host.GuiClick == null || string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) != Host.GuiClick) return false;
			Host.GuiClick = null;
			return true;
		}
		public static void Label(Rect r, string text) { Host.GuiTexts.Add(text); }
		public static void Box(Rect r, string text) { Host.GuiTexts.Add(text); }
		public static string TextField(Rect r, string text)
		{
			if (Host.GuiTyped != null) { text = Host.GuiTyped; Host.GuiTyped = null; }
			Host.GuiTexts.Add(text);
			return text;
		}
		public static void DrawTexture(Rect r, Texture t) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
