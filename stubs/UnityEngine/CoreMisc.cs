// Stand-in for the Unity engine (part of the engine stand-in): Application, Screen, Handheld, Debug,
// Resources, TextAsset, PlayerPrefs and the attributes the game uses. What Unity would show or do
// on a device (OpenURL, Quit, Vibrate, the console) is printed through EngineHost.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's app, storage and logging APIs. Resources falls back to loose files beside
	/// the game, and any extension loads as a TextAsset rather than a built asset. PlayerPrefs
	/// stays in memory and reaches disk only through Save, as JSON of type and text pairs.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		// From the setting UNITY_PLATFORM (a RuntimePlatform name), Android when unset.
		public static RuntimePlatform platform =>
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
		/// <summary>
		/// Setting this changes nothing here, unlike Unity: EngineHost.Step always advances a fixed
		/// 1/60 s frame.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => EngineHost.loadedScene;
		public static void LoadLevel(string name) { EngineHost.pendingScene = name; }
		public static void OpenURL(string url) { EngineHost.Log("OpenURL: " + url); }
		/// <summary>
		/// This only logs, marks HasQuit and saves PlayerPrefs. Code after it keeps running, unlike
		/// a Unity player, where the app closes.
		/// </summary>
		public static void Quit() { EngineHost.Log("Application.Quit"); EngineHost.Quit(); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Handheld
	{
		public static void Vibrate() { EngineHost.Log("Handheld.Vibrate"); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogException(Exception e) { Log("Exception: " + e); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes => data;
		public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
	}

	public static class Resources
	{
		// What the host registered under the path, else a text file Resources/<path>.* next to the game.
		public static Object Load(string path)
		{
			Object o;
			if (EngineHost.resources.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
		}
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	// Kept in memory; Save writes the file named by PLAYERPREFS_FILE when set, read back at first use.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static bool loaded;

		static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (loaded) return prefs;
				loaded = true;
				// an empty file (as touch makes it) is no prefs
				if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File) && new FileInfo(File).Length > 0)
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File)))
						prefs[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
							: kv.Value[0] == "float" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
				return prefs;
			}
		}

		// a new run reads the file again at first use
		internal static void ResetMemory() { prefs.Clear(); loaded = false; }

		static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save()
		{
			if (!string.IsNullOrEmpty(File))
				System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs.ToDictionary(kv => kv.Key, kv =>
					kv.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
					: kv.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "string", (string)kv.Value })));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
