/*
 * Connects the game to an Android notification plugin while the app is paused. When the app goes
 * to the background, StartPause passes the current production state to the plugin's startService
 * call. When the app comes back, it parses the plugin's stopService reply into this component's
 * public fields and sets isSetBackParamater once every field is filled. Awake must run first so
 * that the plugin object exists.
 */
using System.Collections.Generic;

using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENBENEX {
    public class NotificationManager : SMonoBehaviour<NotificationManager> {

        private static AndroidJavaObject m_plugin = null;
        private static GameObject m_instance = null;

        public static string msg = string.Empty;
        public int[] weaponNums;
        public double _prod;
        public double _sumprod;
        public double _maxprod;
        public float _energy;
        public double background_interval;
        public bool isSetBackParamater;
        public List<string> log = new List<string>();

        public void Awake() {
            m_instance = gameObject;
            // プラグイン初期化
            m_plugin = new AndroidJavaObject("com.ikusei.androidnotification.IkuseiNotification");
            if (m_plugin == null) {
                Debug.Log("miss notification!");
            }
        }

        public void StartPause(
            bool status, int[] have,
            int interval, double maxprod, double speed, double prod, float energy, float damage, bool isTwoParamater,
            string[] enemyInfo, string[] message
        ) {
            if (status) {
                Debug.Log("Device: applicationWillResignActive or onPause");

                // Readers can check this flag to see that the fields below are stale until the
                // resume path finishes.
                isSetBackParamater = false;
                foreach (string s in message)
                    Debug.Log(s);
                Debug.Log(string.Format("{0},{1},{2},{3},{4}", maxprod, speed, prod, energy, damage));

                m_plugin.Call("startService", have, interval, maxprod, speed, prod, energy, damage, isTwoParamater, enemyInfo, message);

            }
            else {
                Debug.Log("Device: applicationDidBecomeActive or onResume");
                msg = m_plugin.Call<string>("stopService");
                Debug.Log("Device: msg: " + msg);

                // The reply is comma-separated: field 0 is the background interval, field 1 the
                // holdings joined by '|', fields 2 to 5 the values parsed below, and any later
                // fields are log lines, so log entries cannot contain commas.
                string[] fields = msg.Split(',');
                background_interval = double.Parse(fields[0]);
                string[] have_array_string = fields[1].Split('|');
                for (int i = 0; i < have_array_string.Length; i++) {
                    // weaponNums is not resized here, so it must already have a slot for every holding.
                    weaponNums[i] = int.Parse(have_array_string[i]);
                }

                // 単価小数第一位まで
                var _ret = double.Parse(fields[2]);
                // Formatting with "N1" and parsing the result again rounds to one decimal place,
                // so 12.345 becomes 12.3.
                _prod = double.Parse(_ret.ToString("N1"));

                // 総売上小数第一位まで
                var _sumret = double.Parse(fields[3]);
                _sumprod = double.Parse(_sumret.ToString("N1"));

                // 最大単価小数第一位まで
                var _maxret = double.Parse(fields[4]);
                _maxprod = double.Parse(_maxret.ToString("N1"));

                _energy = float.Parse(fields[5]);

                log.Clear();
                if (fields.Length > 6) {
                    for (var i = 6; i < fields.Length; i++) {
                        log.Add(fields[i]);
                    }
                }

                // This is set only after every parse above succeeds; a malformed reply throws
                // earlier and leaves the flag false.
                isSetBackParamater = true;

            }
        }
    }

}
