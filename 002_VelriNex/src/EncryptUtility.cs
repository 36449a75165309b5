using System;
using System.Collections.Generic;
using System.Text;

// 課金サーバーとのやり取りの形: JSON を UTF-8 にして Base64.
public static class EncryptUtility {

	public static string EncodePayload(Dictionary<string, string> data) {
		return Convert.ToBase64String (Encoding.UTF8.GetBytes (MiniJSON.Json.Serialize (data)));
	}

	// 返事を JSON の値(List<object> / Dictionary<string, object> など)にする. Base64 でなければ null.
	public static object DecodePayload(string text) {
		try {
			return MiniJSON.Json.Deserialize (Base64.DecodeToString (text));
		} catch (FormatException) {
			return null;
		}
	}
}
