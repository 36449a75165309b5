/*
 * Holds global values in six static dictionaries, one per type (bool, int, double, string,
 * GameObject, Sprite), so one key can hold a separate value in each. SetGV is overloaded by value
 * type and inserts or replaces. Each getter returns a default for a missing key: false, 0, an
 * empty string or null. Every setter and getter also records in two shared flags whether the key
 * existed, and IsOverwrite and IsFound read them, so they describe only the most recent call of
 * any type. DumpCSV writes key,value lines for one pool or all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


namespace VelriNex
{
	public static class GV
	{
		#region Poolの宣言

		//BOOL型のゲッターセッター
		private static Dictionary<string, bool> boolPool = new Dictionary<string, bool>();

		//int型のゲッターセッター
		private static Dictionary<string, int> intPool = new Dictionary<string, int>();

		//double型のゲッターセッター
		private static Dictionary<string, double> doublePool = new Dictionary<string, double>();

		//string型のゲッターセッター
		private static Dictionary<string, string> stringPool = new Dictionary<string, string>();

		//オブジェクト型のゲッターセッター
		private static Dictionary<string, GameObject> objectPool = new Dictionary<string, GameObject>();

		//オブジェクト型のゲッターセッター
		private static Dictionary<string, Sprite> spritePool = new Dictionary<string, Sprite>();


		#endregion
		#region BOOL型のゲッターセッター
		//BOOL型GVセッター
		public static void SetGV (string key, bool val)
		{
			// Records whether this call replaced an existing value. The flag is shared with every
			// other setter.
			overwrite = boolPool.ContainsKey (key);
			if (overwrite) {
				boolPool [key] = val;
			} else {
				boolPool.Add (key, val);
			}
		}
		//BOOL型GVゲッター
		public static bool GetBool (string key)
		{
			// A missing key returns false and leaves found false, which lets a caller tell a
			// stored false from an absent key through IsFound.
			found = boolPool.ContainsKey (key);
			if (found) {
				return boolPool [key];
			}
			return false;
		}
		#endregion
		#region int型のゲッターセッター
		//int型GVセッター
		public static void SetGV (string key, int val)
		{
			overwrite = intPool.ContainsKey (key);
			if (overwrite) {
				intPool [key] = val;
			} else {
				intPool.Add (key, val);
			}
		}
		//int型GVゲッター
		public static int GetInt (string key)
		{
			found = intPool.ContainsKey (key);
			if (found) {
				return intPool [key];
			}
			return 0;
		}
		#endregion
		#region double型のゲッターセッター
		//double型GVセッター
		public static void SetGV (string key, double val)
		{
			overwrite = doublePool.ContainsKey (key);
			if (overwrite) {
				doublePool [key] = val;
			} else {
				doublePool.Add (key, val);
			}
		}
		//double型GVゲッター
		public static double GetDouble (string key)
		{
			found = doublePool.ContainsKey (key);
			if (found) {
				return doublePool [key];
			}
			return 0;
		}
		#endregion
		#region string型のゲッターセッター
		//string型GVセッター
		public static void SetGV (string key, string val)
		{
			// A null literal as the value matches the string, GameObject and Sprite overloads, so
			// the call needs a cast to pick one.
			overwrite = stringPool.ContainsKey (key);
			if (overwrite) {
				stringPool [key] = val;
			} else {
				stringPool.Add (key, val);
			}
		}
		//string型GVゲッター
		public static string GetString (string key)
		{
			found = stringPool.ContainsKey (key);
			if (found) {
				return stringPool [key];
			}
			// A missing key gives an empty string, not null.
			return "";
		}
		#endregion
		#region object型のゲッターセッター
		//object型GVセッター
		public static void SetGV (string key, GameObject val)
		{
			overwrite = objectPool.ContainsKey (key);
			if (overwrite) {
				objectPool [key] = val;
			} else {
				objectPool.Add (key, val);
			}
		}
		//object型GVゲッター
		public static GameObject GetObject (string key)
		{
			found = objectPool.ContainsKey (key);
			if (found) {
				return objectPool [key];
			}
			// The pool keeps whatever reference was stored, so a destroyed GameObject stays under
			// its key until it is overwritten.
			return null;
		}
		#endregion

		#region object型のゲッターセッター
		//object型GVセッター
		public static void SetGV (string key, Sprite val)
		{
			overwrite = spritePool.ContainsKey (key);
			if (overwrite) {
				spritePool [key] = val;
			} else {
				spritePool.Add (key, val);
			}
		}
		//object型GVゲッター
		public static Sprite GetSprite (string key)
		{
			found = spritePool.ContainsKey (key);
			if (found) {
				return spritePool [key];
			}
			return null;
		}
		#endregion


		//上書きかどうか
		private static bool overwrite = false;
		//発見したかどうか
		private static bool found = false;
		public static bool IsOverwrite ()
		{
			return overwrite;
		}

		public static bool IsFound ()
		{
			return found;
		}

		/// <summary>
		/// target selects one pool by its lowercase name, or all pools in declaration order when it
		/// is empty. Any other text yields an empty string. Values use their ToString, so a stored
		/// true for "no_ad" is written as no_ad,True.
		/// </summary>
		public static string DumpCSV(string target = "")
		{
			StringBuilder ret = new StringBuilder();
			if(target == string.Empty || target == "bool")
			{
				foreach(KeyValuePair<string,bool> dump in boolPool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			if(target == string.Empty || target == "int")
			{
				foreach(KeyValuePair<string,int> dump in intPool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			if(target == string.Empty || target == "double")
			{
				foreach(KeyValuePair<string,double> dump in doublePool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			if(target == string.Empty || target == "string")
			{
				foreach(KeyValuePair<string,string> dump in stringPool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			if(target == string.Empty || target == "object")
			{
				foreach(KeyValuePair<string,GameObject> dump in objectPool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			if(target == string.Empty || target == "sprite")
			{
				foreach(KeyValuePair<string,Sprite> dump in spritePool)
				{
					ret.AppendLine (dump.Key+","+dump.Value);
				}
			}
			return ret.ToString();
		}

	}
}
