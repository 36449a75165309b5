using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A player's session for the tests: the Host boots the game on a fresh data folder and carries out typed commands.
// The game keeps state in statics, as a device process would; each boot starts them as a new process would have them.
public sealed class Play : IDisposable
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "sworker-tests-" + Environment.ProcessId);
	static List<(FieldInfo field, object value)> statics;
	public HostGame Host;
	public readonly List<string> Log = new List<string>();

	// keepData: boot again on the folder the last session left (a restart). save: "key=value" entries the game's own
	// save store (Memorizer) writes before the boot, e.g. "Explained0=true" for a player past the tutorial.
	public Play(bool keepData = false, params string[] save)
	{
		if (!keepData && Directory.Exists(Data)) Directory.Delete(Data, true);
		Directory.CreateDirectory(Data);
		Player.DataPath = Data;
		Restore();
		if (save.Length > 0) {
			Memorizer.Load();
			foreach (var entry in save) Memorizer.SetString(entry.Split('=')[0], entry.Split('=')[1]);
			Memorizer.Save(true);
			Memorizer.list = new Dictionary<string, string>();
		}
		Player.Log = Log.Add;
		Host = HostGame.Boot(Data);
	}

	// Title, then Loading with its downloads, then Main with ProdScene built.
	public Play ToMain()
	{
		Until(() => GameObject.Find("Bt_Bg") != null && GameObject.Find("TitleView").GetComponent<TitleView>().uiImage_Tap.enabled);
		Do("tap Bt_Bg");
		Until(() => SceneCreator.Instance != null && SceneCreator.Instance.nowScene != null && GameObject.Find("Init") == null);
		return this;
	}

	public void Do(string command) { Host.Execute(command); }

	public void Until(Func<bool> done, float seconds = 60)
	{
		for (float t = 0; !done(); t += 0.5f) {
			Assert.True(t < seconds, "timed out; log:\n" + string.Join("\n", Log.TakeLast(30)));
			Host.Run(0.5f);
		}
	}

	public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

	public DataManager DM { get { return DataManager.Instance; } }

	public void Dispose()
	{
		Host.Dispose();
		Player.Reset();
		Player.Log = Console.WriteLine;
	}

	// The game's statics as a fresh process has them: taken when the tests load, then put back before each boot.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void TakeStatics()
	{
		Player.DataPath = Data;
		statics = new List<(FieldInfo, object)>();
		foreach (var type in typeof(DataManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, Copy(f.GetValue(null))));
			}
		}
	}

	public static void Restore()
	{
		foreach (var (field, value) in statics) field.SetValue(null, Copy(value));
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is IDictionary || value is IList) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	// A footer button's screen, opened the first time: its three Navi pages are closed.
	public void Open(string button)
	{
		Do("tap CommonScene/Footer/" + button);
		for (int i = 0; i < 3; i++) Do("tap NaviPopup/Bt_Close");
	}

	// How many requests the server saw with this part in them.
	public int Sent(string part) { return Host.Server.Requests.Count(r => r.Contains(part)); }

	public static string Text(string path) { return HostGame.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

	// The server's config with some keys given first (the first of a key wins).
	public static void Config(string lines)
	{
		VelriNex.Server.SetBind(lines + "\n" + File.ReadAllText(Path.Combine(HostGame.Root(), "001_SWorker", "Data", "conf.txt")));
	}
}
