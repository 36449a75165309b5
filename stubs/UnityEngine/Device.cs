// Stand-in for the Unity engine: PlayerPrefs (a file in the data folder) and SystemInfo (an id kept per data folder).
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
		static Dictionary<string, object> prefs;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Player.DataPath, "PlayerPrefs.json"); } }

		// Read again whenever the data folder changes (each boot of a test may use its own).
		static Dictionary<string, object> All
		{
			get
			{
				if (prefs != null && loadedFrom == Player.DataPath) return prefs;
				loadedFrom = Player.DataPath;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
						prefs[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
				return prefs;
			}
		}

		public static void Save()
		{
			var d = All.ToDictionary(kv => kv.Key, kv => new[] { kv.Value is int ? "int" : "string",
				Convert.ToString(kv.Value, CultureInfo.InvariantCulture) });
			Directory.CreateDirectory(Player.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
		}

		/// <summary>
		/// Every set writes the whole file at once here, whereas Unity writes PlayerPrefs to disk
		/// only on Save or when the application quits.
		/// </summary>
		static void Set(string key, object value) { All[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { return All.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return All.ContainsKey(key); }
		internal static void Reset() { prefs = null; }
	}

	public static class SystemInfo
	{
		static string id, idFrom;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id != null && idFrom == Player.DataPath) return id;
				idFrom = Player.DataPath;
				string file = Path.Combine(Player.DataPath, "device_id.txt");
				if (File.Exists(file)) return id = File.ReadAllText(file).Trim();
				id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Player.DataPath);
				File.WriteAllText(file, id);
				return id;
			}
		}
		/// <summary>
		/// A fixed text in this stub, unlike Unity, which reports the running system.
		/// </summary>
		public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
	}
}

namespace UnityEngine.iOS
{
	public static class Device { }
}
