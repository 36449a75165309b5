/*
 * Turns arrays into that bracket string and parses it back. Numbers go through their string forms,
 * and parsing removes the brackets and one trailing comma, then splits on commas. Number text is
 * formatted and parsed in the current culture.
 */
using System;
using System.Text;

// 配列を1つの文字列にして保存する. 形は "[a,b,c,]" (要素ごとにカンマ, 最後に "]").
// 真偽値は "1"/"0" の並び ("[1,0,]" でも "10" でもよい).
public static class NumberUtility {

	public static string FromValues(this string[] values) {
		StringBuilder sb = new StringBuilder ("[");
		foreach (string v in values) {
			sb.Append (v).Append (",");
		}
		return sb.Append ("]").ToString ();
	}

	public static string FromValues(this float[] values) {
		return Array.ConvertAll (values, v => "" + v).FromValues ();
	}

	public static string FromValues(this double[] values) {
		return Array.ConvertAll (values, v => "" + v).FromValues ();
	}

	public static bool TryValues(this string text, out string[] values) {
		// "[1,2,]" trims to "1,2," and then "1,2", giving {"1","2"}. "[]" becomes empty with no
		// comma in the text, so it gives no items, while "[,]" gives one empty item.
		string inner = text.Trim ().TrimStart ('[').TrimEnd (']');
		if (inner.EndsWith (",")) {
			inner = inner.Substring (0, inner.Length - 1);
		}
		values = inner == string.Empty && !text.Contains (",") ? new string[0] : inner.Split (',');
		// Always true: any string splits.
		return true;
	}

	public static bool TryValues(this string text, out int[] values) {
		return text.TryValues (out values, int.TryParse);
	}

	public static bool TryValues(this string text, out float[] values) {
		return text.TryValues (out values, float.TryParse);
	}

	public static bool TryValues(this string text, out double[] values) {
		return text.TryValues (out values, double.TryParse);
	}

	delegate bool Parser<T>(string s, out T value);

	static bool TryValues<T>(this string text, out T[] values, Parser<T> parse) {
		string[] s;
		text.TryValues (out s);
		values = new T[s.Length];
		bool ok = true;
		for (int i = 0; i < s.Length; i++) {
			// &= keeps going past a bad item, so every slot is filled, with 0 for a failed one,
			// and the result is false if any item failed.
			ok &= parse (s [i], out values [i]);
		}
		return ok;
	}

	public static bool[] ToBools(this string text) {
		string digits = text.Replace ("[", string.Empty).Replace ("]", string.Empty).Replace (",", string.Empty).Trim ();
		bool[] values = new bool[digits.Length];
		for (int i = 0; i < digits.Length; i++) {
			// Any character other than '1' counts as false, so "[1,0,]" and "10" both give {true,
			// false}.
			values [i] = digits [i] == '1';
		}
		return values;
	}
}
