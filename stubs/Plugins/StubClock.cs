// Stand-in for the device/server clock: "now" shared by the server stand-in and the notification service stand-in.
using System;
using System.Globalization;

public static class StubClock
{
	// DateTimeOffset.UtcNow plus the environment variable GAME_CLOCK_OFFSET (seconds, default 0).
	public static DateTimeOffset Now
	{
		get
		{
			double offset;
			string s = Environment.GetEnvironmentVariable("GAME_CLOCK_OFFSET");
			if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out offset)) offset = 0;
			return DateTimeOffset.UtcNow.AddSeconds(offset);
		}
	}
}
