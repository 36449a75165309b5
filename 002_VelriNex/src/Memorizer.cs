/*
 * Keeps player data as string key/value pairs in one static dictionary and moves it to and from a
 * single file under the persistent data path. Callers fill the dictionary through SetString,
 * SetBoolArray and SetArray, which turn arrays into text, and read it back with the matching
 * getters. Save writes one "key,value" line per entry, and Load merges those lines back into the
 * dictionary. Load must run before the getters can see stored values. Unless the caller forces it,
 * Save writes only when the dictionary holds a "check_data" entry.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using System.Security.Cryptography;
using System.ComponentModel;
using UnityEngine;

//セーブ・ロードをするための処理を行うクラスです。
//プレイヤー情報を端末に保存したりすることができます。
public static class Memorizer {
    
    //プレイヤー情報のセーブデータのファイルパス
    public static string SAVE_FILEPATH = Application.persistentDataPath +
        "/save_data";

    //プレイヤー情報のセーブデータを格納しているDictionary
    public static Dictionary<string, string> list = new Dictionary<string, string>();

    //指定したキーに対応する情報があるかどうか。
    public static bool HasKey(string key) {
        return list.ContainsKey(key);
    }

    //指定したキーに対応する情報を上書き、
    //無い時は新規登録するメソッド
    public static void SetString(string key, string value) {
        if (list.ContainsKey(key)) {
            list[key] = value;
        }
        else {
            list.Add(key, value);
        }
    }


    //指定したキーに対応する情報を取得するメソッド
    public static string GetString(string key) {
        // Uses the dictionary indexer, so a key that was never set or loaded throws
        // KeyNotFoundException; call HasKey first when unsure.
        return list[key];
    }


    //真偽値の配列を文字列にする処理を行うメソッド
    public static void SetBoolArray(string key, bool[] values) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < values.Length; ++i) {
            // Stores one character per element, so {true,false,true} becomes "101", and
            // GetBoolArray reads it back one character at a time.
            sb.Append(values[i] ? 1 : 0);
        }
        if (list.ContainsKey(key)) {
            list[key] = sb.ToString();
        }
        else {
            list.Add(key, sb.ToString());
        }
    }


    //値型配列を文字列と格納するメソッド
    public static void SetArray<T>(string key, T[] values) {
        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        for (int i = 0; i < values.Length; ++i) {
            // Each element is written in its ToString form followed by a comma, so {1,2,3} becomes
            // "[1,2,3,]" and an empty array becomes "[]".
            sb.Append(values[i]);
            sb.Append(",");
        }
        sb.Append("]");
        if (list.ContainsKey(key)) {
            list[key] = sb.ToString();
        }
        else {
            list.Add(key, sb.ToString());
        }
    }


    //指定したキーに対応する情報をbool配列で取得するメソッド
    public static bool[] GetBoolArray(string key) {
        bool[] ret = new bool[list[key].Length];
        for (int i = 0; i < ret.Length; ++i) {
            // Any character other than "1" reads as false, and the array length equals the stored
            // string length.
            ret[i] = list[key].Substring(i, 1) == "1";
        }
        return ret;
    }


    //指定したキーに対応する情報を値型配列で取得するメソッド
    public static T[] GetArray<T>(string key) {
        string data = list[key].Replace("[", string.Empty).Replace("]", string.Empty);
        string[] splitData = data.Split(new string[1] { "," }, StringSplitOptions.None);
        // The last piece is the empty one after the trailing comma SetArray writes.
        T[] ret = new T[splitData.Length - 1];
        for (int i = 0; i < ret.Length; i++) {
            // The TryParse result is ignored, so a piece that fails to convert leaves default(T)
            // in that slot.
            TryParse<T>(splitData[i], ref ret[i]);
        }
        return ret;
    }

    //文字列を指定した型に変換するメソッド
    public static bool TryParse<T>(string input, ref T result) {
        try {
            var tc = TypeDescriptor.GetConverter(typeof(T));
            if (tc == null) {
                return false;
            }
            else {
                // Conversion errors are caught below and reported as false, with result left as it
                // was.
                result = (T)tc.ConvertFromString(input);
                return true;
            }
        }
        catch {
            return false;
        }
    }

    //プレイヤー情報のセーブを行うメソッド
    public static void Save(bool fromSaveDataCheck = false) {
        // SAVE_FILEPATH sits directly in this directory, so creating the directory is enough for
        // the write below.
        if (!Directory.Exists(Application.persistentDataPath)) {
            Directory.CreateDirectory(Application.persistentDataPath);
        }
        var isCheckData = false;
        var tmp = new StringBuilder();

        if (fromSaveDataCheck) {
            //セーブデータのチェック画面からの呼び出しなら
            //無条件にセーブを行う
            foreach (var pair in list) {
                // Entries go out as "key,value" lines; Load splits each line at the first comma
                // only, so values may hold commas but keys must not.
                tmp.AppendLine(pair.Key + ',' + pair.Value);
            }

            isCheckData = true;
        }
        else {
            //通過したか否かの情報が含まれていないときは、
            //セーブを行わない
            foreach (var pair in list) {
                if (pair.Key == "check_data") {
                    isCheckData = true;
                }
                tmp.AppendLine(pair.Key + ',' + pair.Value);
            }
        }

        if (isCheckData) {
            // Load treats file contents without a comma as text to pass through
            // Base64.DecodeToString.
            Base64.WriteAllText(SAVE_FILEPATH, tmp.ToString());

        }
    }

    //プレイヤー情報のロードを行うメソッド
    public static void Load() {
        // 元データが存在しない場合はセーブを試みて終了する
        if (!File.Exists(SAVE_FILEPATH)) {
            // Save runs here without forcing, so a file is created only if "check_data" is already
            // in the dictionary.
            Save();
            return;
        }

        //セーブファイルのロード
        var data = File.ReadAllText(SAVE_FILEPATH, Encoding.UTF8);


        //カンマを含まないデータはBase64エンコードされているとみなしてデコードし、
        //含む場合は旧形式の平文データとして扱う。
        if (data.IndexOf(",") <= 0) {
            // A comma in the very first position also takes this branch, because the test is <= 0
            // rather than < 0.
            data = Base64.DecodeToString(data);
        }
        else {
            SaveDataCheckManager.oldData = true;
        }

        var spliteData = data.Replace("\r", string.Empty)
            .Split(new string[1] { "\n" }, StringSplitOptions.None);

        foreach (var line in spliteData) {
            // A line with no comma, such as the empty piece after the final newline, gives one
            // part and is skipped.
            var splitedLine = line.Split(new string[1] { "," }, 2, StringSplitOptions.None);
            if (splitedLine.Length >= 2) {
                // Entries already in the dictionary are kept, so values set before Load win over
                // the values in the file.
                if (!list.ContainsKey(splitedLine[0])) {
                    list.Add(splitedLine[0], splitedLine[1]);
                }
            }
        }
    }
    //セーブデータのリセットをするメソッド
    public static void DeleteAll() {
        Debug.Log("全部消したよ");
        // The file and the dictionary are both cleared before Load, so the reload starts from
        // empty content and drops the old entries.
        File.WriteAllText(SAVE_FILEPATH, string.Empty, Encoding.UTF8);
        list = new Dictionary<string, string>();
        Memorizer.Load();
    }
}
