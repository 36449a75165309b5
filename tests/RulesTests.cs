/*
 * Calls the static helpers directly, without booting the game: number formatting, config parsing,
 * the typed value store, the Base64 save store, the user settings file, split-zip extraction and
 * the bracketed array format. Several tests point static paths at fresh temp folders, and Dispose
 * calls Play.Restore after each test.
 */
using System;
using System.IO;
using System.IO.Compression;
using VelriNex;
using Xunit;

// The rules the jobs rest on: readout formatting, the server config, the typed store, the save store and its files.
public class RulesTests : IDisposable
{
	public void Dispose() { Play.Restore(); }

	[Fact]
	public void FormatsReadoutsByThousands()
	{
		// Letters step by thousands: 1234 is 1.2A and 1234567 is 1.2B, so 1e12 + 1 reads 1.0D when
		// 1e12 is passed to FormatFull, which otherwise writes grouped digits.
		Assert.Equal("999.0", VelriNex.Math.FormatFourLength(999));
		Assert.Equal("1.2A", VelriNex.Math.FormatFourLength(1234));
		Assert.Equal("1.2B", VelriNex.Math.FormatFourLength(1234567));
		Assert.Equal("1,234,567", VelriNex.Math.FormatFull(1234567));
		Assert.Equal("1.0D", VelriNex.Math.FormatFull(1e12 + 1, 1e12));
	}

	[Fact]
	public void ConfigBindsAndPicksTheDeviceLanguage()
	{
		User.language = "English";
		// language_dir is picked at User.language's place in use_language, so English gives en,
		// while French, which is not listed, gives ja. A backslash becomes a line break, the first
		// share_text wins over its duplicate, and an unknown key reads as empty.
		Server.SetBind("use_language,Japanese|English\r\nlanguage_file,jp|en\nlanguage_dir,ja|en\nshare_text,a\\b\nshare_text,dup\n");
		Assert.Equal("en", User.languageDir);
		Assert.Equal("a" + Environment.NewLine + "b", Server.GetBind("share_text"));
		Assert.Equal(string.Empty, Server.GetBind("missing"));
		User.language = "French";
		Server.SetBind("use_language,Japanese|English\nlanguage_file,jp|en\nlanguage_dir,ja|en\n");
		Assert.Equal("ja", User.languageDir);
	}

	[Fact]
	public void TypedStoreKeepsOnePoolPerType()
	{
		// Bool and int values under one key are kept apart; a second int write sets IsOverwrite,
		// and a double that was never written reads 0 with IsFound false.
		GV.SetGV("no_ad", true);
		GV.SetGV("no_ad", 3);
		Assert.True(GV.GetBool("no_ad"));
		Assert.Equal(3, GV.GetInt("no_ad"));
		GV.SetGV("no_ad", 4);
		Assert.True(GV.IsOverwrite());
		Assert.Equal(0, GV.GetDouble("no_ad"));
		Assert.False(GV.IsFound());
	}

	[Fact]
	public void SaveStoreWritesBase64AndLoadsBack()
	{
		Memorizer.SAVE_FILEPATH = Path.Combine(Directory.CreateTempSubdirectory().FullName, "save_data");
		Memorizer.SetString("check_data", "1");
		Memorizer.SetArray("have", new[] { 1, 2 });
		Memorizer.SetBoolArray("flags", new[] { true, false });
		Memorizer.Save();
		// The file holds no comma because the whole key,value text is stored as Base64.
		Assert.DoesNotContain(",", File.ReadAllText(Memorizer.SAVE_FILEPATH));
		Memorizer.list.Clear();
		Memorizer.Load();
		Assert.Equal(new[] { 1, 2 }, Memorizer.GetArray<int>("have"));
		Assert.Equal(new[] { true, false }, Memorizer.GetBoolArray("flags"));
		Assert.Equal("a,b\nc", Base64.DecodeToString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("a,b\nc"))));
	}

	// User's settings file: what Save writes, Load reads back; Clear drops them for good.
	[Fact]
	public void UserSettingsLoadBackAndClear()
	{
		User.confPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "savedata.txt");
		User.Load();
		User.SetData("check_data", "1");
		User.SetData("volume", "3");
		User.Save();
		User.Load();
		Assert.Equal("3", User.GetData("volume"));
		// After Clear, only the volume written since then survives Save(true) and the reload, and
		// check_data reads empty.
		User.Clear();
		User.SetData("volume", "5");
		User.Save(true);
		User.Load();
		Assert.Equal(string.Empty, User.GetData("check_data"));
		Assert.Equal("5", User.GetData("volume"));
	}

	[Fact]
	public void ZipperJoinsPartsThenExtracts()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		UnityEngine.Player.DataPath = folder;
		var zip = new MemoryStream();
		// The archive must be disposed before ToArray so that its bytes are complete; leaveOpen
		// keeps the stream usable.
		using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true)) {
			using (var w = new StreamWriter(archive.CreateEntry("Title/bg.png").Open())) w.Write("png");
		}
		byte[] bytes = zip.ToArray();
		File.WriteAllBytes(Path.Combine(folder, "Img_1.downloadfile"), bytes[..(bytes.Length / 2)]);
		File.WriteAllBytes(Path.Combine(folder, "Img_2.downloadfile"), bytes[(bytes.Length / 2)..]);
		// Given Img.zip and 2, UnZip joins the two halves in order and extracts them into the Img
		// folder.
		Zipper.UnZip(Path.Combine(folder, "Img.zip"), 2);
		Assert.Equal("png", File.ReadAllText(Path.Combine(folder, "Img", "Title", "bg.png")));
	}

	[Fact]
	public void SavedArraysAndButtonIdsParse()
	{
		// Each value is followed by a comma inside brackets, with empty ones kept; parsing drops
		// the final comma, and one bad number fails the whole array.
		Assert.Equal("[a,,b,]", new[] { "a", "", "b" }.FromValues());
		string[] names;
		"[a,,b,]".TryValues(out names);
		Assert.Equal(new[] { "a", "", "b" }, names);
		double[] values;
		Assert.True("[1.5,2,]".TryValues(out values));
		Assert.Equal(new[] { 1.5, 2 }, values);
		int[] bad;
		Assert.False("[1,x,]".TryValues(out bad));
		Assert.Equal(new[] { true, false, true }, "[1,0,1,]".ToBools());
		// The number after Bt_Item_ is the id; a name with no number gives 0.
		Assert.Equal(12, ButtonUtility.GetID("Bt_Item_12"));
		Assert.Equal(0, ButtonUtility.GetID("Bt_Free"));
	}
}
