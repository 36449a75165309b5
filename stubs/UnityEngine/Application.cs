// Stand-in for the Unity engine: Application, Time, Debug, Screen, QualitySettings, attributes and enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Japanese = 22 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
	public enum KeyCode { Escape = 27 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get { return Player.DataPath; } }
		/// <summary>
		/// platform, systemLanguage and internetReachability are fixed values in this stub, unlike
		/// Unity, which reports the running device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(string name) { Player.pendingLevel = name; }
		public static void OpenURL(string url) { Player.Log("[url] " + url); }
		/// <summary>
		/// Only writes a log line; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Player.Log("[quit]"); }
		/// <summary>
		/// Writes the same fixed placeholder image on every call, not the rendered frame that Unity
		/// captures.
		/// </summary>
		public static void CaptureScreenshot(string file)
		{
			string path = persistentDataPath + "/" + file.TrimStart('/');
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		internal static void Reset() { timeScale = 1f; deltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Writes the same plain line as Log, without the error level that Unity attaches.
		/// </summary>
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception e) { Player.Log(e.ToString()); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
