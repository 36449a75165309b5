// Stand-in for the device/server clock: "now" shared by the server stand-in and the notification service stand-in.
using System;
using System.Globalization;

public static class StubClock
{
	// DateTimeOffset.UtcNow plus the setting GAME_CLOCK_OFFSET (seconds, default 0).
	public static DateTimeOffset Now { get { return DateTimeOffset.UtcNow.AddSeconds(Offset); } }

	// The setting, which the host moves on by the game time it runs and the time the player is away.
	public static double Offset
	{
		get
		{
			double offset;
			string s = Environment.GetEnvironmentVariable("GAME_CLOCK_OFFSET");
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out offset) ? offset : 0;
		}
		set { Environment.SetEnvironmentVariable("GAME_CLOCK_OFFSET", value.ToString(CultureInfo.InvariantCulture)); }
	}
}
