/*
 * Stores text as Base64 of its UTF-8 bytes and reads it back. Surrounding whitespace is trimmed
 * before decoding, and text that is not Base64 throws FormatException.
 */
using System;
using System.IO;
using System.Text;

// セーブファイルを Base64 (UTF-8) で読み書きする.
public static class Base64 {

	public static void WriteAllText(string path, string text) {
		File.WriteAllText (path, Convert.ToBase64String (Encoding.UTF8.GetBytes (text)));
	}

	public static string DecodeToString(string text) {
		return Encoding.UTF8.GetString (Convert.FromBase64String (text.Trim ()));
	}
}
