/*
 * UnZip deletes the folder named after the zip and extracts into it again. For example,
 * .../Data.zip goes to persistentDataPath/Data. The split form first joins parts numbered 1 to
 * splitCount into the zip path.
 */
using UnityEngine;
using System.IO;
using System.IO.Compression;

// ダウンロードした zip を persistentDataPath/{zip名} に展開する.
// 分割されたものは同じフォルダの {zip名}_1.downloadfile .. _N.downloadfile を順につないで zip にしてから展開する.
// zip の中身はフォルダ直下からの相対パス(例: Title/bg.png).
public static class Zipper {

	public static void UnZip(string path) {
		string name = Path.GetFileNameWithoutExtension (path);
		string dir = Application.persistentDataPath + "/" + name;
		if (Directory.Exists (dir)) {
			Directory.Delete (dir, true);
		}
		ZipFile.ExtractToDirectory (path, dir);
	}

	public static void UnZip(string path, int splitCount) {
		string name = Path.GetFileNameWithoutExtension (path);
		string folder = Path.GetDirectoryName (path);
		// File.Create empties any existing zip at path, so the parts are joined into a fresh file
		// in order from 1.
		using (FileStream zip = File.Create (path)) {
			for (int i = 1; i <= splitCount; i++) {
				using (FileStream part = File.OpenRead (Path.Combine (folder, name + "_" + i + ".downloadfile"))) {
					part.CopyTo (zip);
				}
			}
		}
		UnZip (path);
	}
}
