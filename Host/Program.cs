using System;
using System.IO;

// The start: `dotnet run --project Host [-- --data FOLDER]`. Boots the game, then reads one typed command a line.
public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SWorker");
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data") data = args[i + 1];
		}
		using (var game = HostGame.Boot(data)) {
			Console.WriteLine("commands: tap <path> | drag <dx> <dy> | click <path> | key <KeyCode> | dialog yes|no | wait <s> | pause | resume | show | memory | quit");
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (!game.Command(line)) break;
			}
		}
		return 0;
	}
}
