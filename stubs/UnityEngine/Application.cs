// Engine stand-in: UnityEngine.Application and PlayerPrefs. Levels are loaded by name or index, but no scenes exist here:
// a load destroys what is not DontDestroyOnLoad and records the level. PlayerPrefs are kept in a file (Unity is not on these machines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel;
		internal static bool s_Quit;

		// Set by the host or a test to act as another device.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always false, even where Unity reports true because the code runs inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return Engine.s_PendingLevel != null; } }
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Gives the same folder as persistentDataPath, whereas Unity's dataPath is the game's own
		/// data folder.
		/// </summary>
		public static string dataPath { get { return persistentDataPath; } }

		public static void LoadLevel(string name) { Engine.RequestLevel(name, -1); }
		public static void LoadLevel(int index) { Engine.RequestLevel(null, index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLevel(name, -1); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLevel(null, index); }
		public static void Quit() { s_Quit = true; Console.WriteLine("Application.Quit"); }
		/// <summary>
		/// Only prints the URL, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		// Each value is kept with its kind: "i:", "f:" or "s:" before the text.
		static Dictionary<string, string> s_Values;
		static string s_Path;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values == null || s_Path != path)
				{
					s_Path = path;
					s_Values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}
		static void Set(string key, string kind, string value)
		{
			Values[key] = kind + value;
			// Each change is written to the JSON file at once, while Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}
		static bool TryGet(string key, string kind, out string value)
		{
			value = null;
			if (!Values.TryGetValue(key, out string stored) || !stored.StartsWith(kind)) return false;
			value = stored.Substring(kind.Length);
			return true;
		}
		public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values)); }

		public static void SetInt(string key, int value) { Set(key, "i:", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:", value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return TryGet(key, "i:", out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return TryGet(key, "f:", out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, "s:", out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		internal static void Reset() { s_Values = null; s_Path = null; }
	}
}
