using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The host's part: it plays the engine's player. It starts the server stand-in, builds the scenes' roots, runs frames
// and carries out the typed commands: tap, drag, click, key (a key pressed for a frame, e.g. key escape), dialog, wait, pause, resume, show, memory (the OS's low-memory message), quit.
public class HostGame : IDisposable
{
	public GameServer.StubServer Server;

	// The project's root: above the build output, else above this source file (a build elsewhere).
	public static string Root([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		foreach (var start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source) }) {
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
			}
		}
		throw new DirectoryNotFoundException("Game.sln not found above " + AppContext.BaseDirectory);
	}

	public static HostGame Boot(string dataPath)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		var game = new HostGame();
		string root = Root();
		game.Server = new GameServer.StubServer(Path.Combine(root, "001_SWorker", "Data"), Path.Combine(dataPath, "server_chips.txt"));
		game.Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", game.Server.Url);
		Directory.CreateDirectory(dataPath);
		Player.Reset();
		Player.ResourcesPath = Path.Combine(root, "001_SWorker", "Resources");
		Player.DataPath = dataPath;
		NotificationService.Register();
		MediaScannerConnection.Register();
		Player.SceneBuilder = Scenes.Build;
		Player.LoadScene("Start");
		game.Run(1);
		return game;
	}

	// Game time passes on the shared clock too, so the server's time follows the frames (none run while paused).
	public void Run(float seconds)
	{
		StubClock.Offset += seconds;
		Player.Run(seconds);
	}

	public static GameObject Find(string path)
	{
		var go = GameObject.Find(path);
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	// Carries out one typed command, printing what goes wrong; false on quit.
	public bool Command(string line)
	{
		try {
			return Execute(line);
		} catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
			return true;
		}
	}

	public bool Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0]) {
		case "tap":
			Player.Touch(Player.ScreenPointOf(Find(arg)));
			Run(1);
			break;
		case "drag":
			string[] d = arg.Split(' ');
			Player.Drag(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(float.Parse(d[0]), float.Parse(d[1])), 10);
			Run(1);
			break;
		case "click":
			Find(arg).GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
			Run(1);
			break;
		case "key":
			Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
			Run(1);
			break;
		case "dialog":
			DialogManager.instance.Answer(arg == "yes");
			Run(1);
			break;
		case "wait":
			Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "pause":
			Player.Pause(true);
			break;
		case "resume":
			Player.Pause(false);
			Run(1);
			break;
		case "show":
			Console.Write(Show());
			break;
		case "memory":
			NativeCallbacks.Send("MemoryManager", "DidReceiveMemoryWarning", "onLowMemory");
			Run(1);
			break;
		case "quit":
			Player.Quit();
			return false;
		default:
			throw new ArgumentException("unknown command: " + w[0]);
		}
		return true;
	}

	// The active objects and the texts they show, one a line, indented by depth.
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			if (t.parent == null) Show(t, 0, sb);
		}
		return sb.ToString();
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf) return;
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		var text = t.GetComponent<Text>();
		if (text != null && text.enabled) sb.Append(" \"").Append(text.text).Append('"');
		var mesh = t.GetComponent<TextMesh>();
		if (mesh != null) sb.Append(" \"").Append(mesh.text).Append('"');
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
	}

	public void Dispose()
	{
		Server.Stop();
	}
}
