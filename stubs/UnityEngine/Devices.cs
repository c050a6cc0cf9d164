// Stand-in for Unity's device services (UnityEngine): PlayerPrefs in a JSON file, Input/Screen/Application set by the host (Application.Quit runs the engine's quit), Debug printed to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path = "PlayerPrefs.json";
		static Dictionary<string, object> d;
		public static string FilePath { get => path; set { path = value; d = null; } }
		static Dictionary<string, object> D => d ??= Load();
		static Dictionary<string, object> Load()
		{
			var r = new Dictionary<string, object>();
			if (!File.Exists(path)) return r;
			foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
				r[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
					: p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? p.Value.GetSingle() : (object)p.Value.GetInt32();
			return r;
		}
		static string Num(float f) { var t = f.ToString("R", CultureInfo.InvariantCulture); return t.IndexOfAny(new[] { '.', 'E' }) < 0 ? t + ".0" : t; }
		public static void Save() => File.WriteAllText(path, "{" + string.Join(",", D.Select(p => JsonSerializer.Serialize(p.Key) + ":" + (p.Value is float f ? Num(f) : JsonSerializer.Serialize(p.Value)))) + "}");
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static int GetInt(string key, int def = 0) => D.TryGetValue(key, out var v) && v is int i ? i : def;
		public static float GetFloat(string key, float def = 0) => D.TryGetValue(key, out var v) && v is float f ? f : def;
		public static string GetString(string key, string def = "") => D.TryGetValue(key, out var v) && v is string s ? s : def;
		public static void SetInt(string key, int value) => D[key] = value;
		public static void SetFloat(string key, float value) => D[key] = value;
		public static void SetString(string key, string value) => D[key] = value;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; }
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static bool mouse, lastMouse;
		static HashSet<KeyCode> keys = new(), lastKeys = new();
		public static Vector3 mousePosition { get; private set; }
		public static void SetTouches(params Touch[] t) => touches = t;
		public static void SetMouse(Vector2 position, bool buttonHeld) { mousePosition = position; mouse = buttonHeld; }
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		/// <summary>
		/// Touches last one frame, because EndFrame empties them, so the host must set them again
		/// each frame, while Unity keeps reporting a finger that is still held.
		/// </summary>
		public static void EndFrame() { touches = new Touch[0]; lastMouse = mouse; lastKeys = new(keys); }
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		/// <summary>
		/// Only button 0 is tracked, so any other button index gives false here, unlike Unity,
		/// which also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && mouse;
		public static bool GetMouseButtonDown(int b) => b == 0 && mouse && !lastMouse;
		public static bool GetMouseButtonUp(int b) => b == 0 && !mouse && lastMouse;
		public static bool GetKeyUp(KeyCode k) => !keys.Contains(k) && lastKeys.Contains(k);
	}

	public static class Screen
	{
		/// <summary>
		/// Plain writable fields here; in Unity, Screen.width and Screen.height are read-only
		/// properties.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitCalled;
		public static void Quit() { if (QuitCalled) return; QuitCalled = true; Console.WriteLine("[device] application quit"); Engine.ApplicationQuit(); }
	}

	public static class Debug
	{
		static void Print(string p, object m) { Console.Error.WriteLine("[log] " + p + m); }
		public static void Log(object m) => Print("", m);
		public static void LogWarning(object m) => Print("warning: ", m);
		public static void LogError(object m) => Print("error: ", m);
	}
}
