// Stand-in for the Android notification service plugin (com.ikusei.androidnotification.IkuseiNotification):
// keeps the game running while the app is away and answers, on resume, what happened in the seconds that passed on StubClock.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NotificationService
{
	public const string JAVA_CLASS = "com.ikusei.androidnotification.IkuseiNotification";

	int[] have = new int[0];
	int interval;
	double maxprod, speed, prod;
	float energy, damage;
	bool isTwoParamater;
	string[] enemyInfo = new string[0];
	DateTimeOffset started = StubClock.Now;
	readonly System.Random random = new System.Random();

	public static void Register()
	{
		AndroidJavaObject.Register(JAVA_CLASS, args => new NotificationService());
	}

	/// <summary>
	/// The message strings are ignored and nothing is posted to the device, unlike an Android
	/// notification service. This stub only keeps the numbers that stopService later uses to work
	/// out the time away.
	/// </summary>
	public void startService(int[] have, int interval, double maxprod, double speed, double prod, float energy, float damage, bool isTwoParamater, string[] enemyInfo, string[] message)
	{
		this.have = (int[])(have ?? new int[0]).Clone();
		this.interval = interval;
		this.maxprod = maxprod;
		this.speed = speed;
		this.prod = prod;
		this.energy = energy;
		this.damage = damage;
		this.isTwoParamater = isTwoParamater;
		this.enemyInfo = enemyInfo ?? new string[0];
		started = StubClock.Now;
		Debug.Log("[notification] service started, every " + interval + " s");
	}

	// "interval,h1|h2|..,prod,sumprod,maxprod,energy[,id|damage destroy|status..]"
	public string stopService()
	{
		double seconds = Math.Max(0, (StubClock.Now - started).TotalSeconds);
		int visits = interval > 0 ? (int)(seconds / interval) : 0;
		List<string> log = new List<string>();
		for (int v = 0; v < visits; v++)
		{
			prod += speed * interval;
			string entry = EnemyVisit();
			if (entry != null) log.Add(entry);
		}
		prod += speed * (seconds - (double)visits * interval);
		if (prod > maxprod) maxprod = prod;
		if (isTwoParamater) energy = Math.Max(0f, energy - damage * (float)seconds);
		started = StubClock.Now;

		CultureInfo c = CultureInfo.InvariantCulture;
		string reply = string.Join(",", ((long)seconds).ToString(c), string.Join("|", Array.ConvertAll(have, h => h.ToString(c))),
			prod.ToString("R", c), (speed * seconds).ToString("R", c), maxprod.ToString("R", c), energy.ToString("R", c));
		foreach (string entry in log) reply += "," + entry;
		return reply;
	}

	// An enemy chosen by its weight (enemyInfo "id,energy% prod%,weak weapons,weight") comes by: a weak weapon
	// in stock beats it (status 1) and is used up; otherwise it takes its share and runs (status 0).
	string EnemyVisit()
	{
		double sum = 0;
		foreach (string e in enemyInfo) sum += Weight(e);
		if (sum <= 0) return null;
		double r = random.NextDouble() * sum;
		string[] enemy = null;
		foreach (string e in enemyInfo)
		{
			double w = Weight(e);
			if (w <= 0) continue;
			enemy = e.Split(',');
			r -= w;
			if (r < 0) break;
		}
		foreach (string weapon in enemy[2].Split(' '))
		{
			int n = TrailingNumber(weapon);
			if (n >= 1 && n <= have.Length && have[n - 1] > 0)
			{
				have[n - 1]--;
				return enemy[0] + "|0 0|1";
			}
		}
		string[] share = enemy[1].Split(' ');
		float hit = isTwoParamater ? Number(share, 0) / 100f * energy : 0f;
		double taken = Number(share, 1) / 100.0 * prod;
		energy = Math.Max(0f, energy - hit);
		return enemy[0] + "|" + hit.ToString("R", CultureInfo.InvariantCulture) + " " + taken.ToString("R", CultureInfo.InvariantCulture) + "|0";
	}

	static double Weight(string info)
	{
		string[] f = info.Split(',');
		double w;
		return f.Length > 3 && double.TryParse(f[3], NumberStyles.Float, CultureInfo.InvariantCulture, out w) && w > 0 ? w : 0;
	}

	static float Number(string[] f, int i)
	{
		float v;
		return f.Length > i && float.TryParse(f[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
	}

	static int TrailingNumber(string s)
	{
		int i = s.Length;
		while (i > 0 && char.IsDigit(s[i - 1])) i--;
		int n;
		return i < s.Length && int.TryParse(s.Substring(i), out n) ? n : 0;
	}
}
