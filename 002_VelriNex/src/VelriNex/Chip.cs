/*
 * CollectPointChip posts the app name, user id, action and point as a coroutine running on
 * ServerManager's object. Once the reply arrives, it passes success to the callback.
 */
using UnityEngine;
using System;
using System.Collections;

namespace VelriNex
{
    // チップ(課金外の仮想コイン)のAPI. サーバーが uid ごとの残高を持ち, 返事は増減後の残高(整数)だけ.
    // 残高は User.chip に入れる. 数字以外の返事は失敗として残高を変えない.
    public static class Chip {

        public static void CollectPointChip(string action, int point, Action<bool> callback)
            {
            ServerManager.instance.StartCoroutine(Post(action, point, callback));
        }

        static IEnumerator Post(string action, int point, Action<bool> callback)
            {
            WWWForm form = new WWWForm();
            form.AddField("appname", App.name);
            form.AddField("uid", User.uid);
            form.AddField("action", action);
            form.AddField("point", point);

            bool success = false;
            using (WWW www = new WWW(Server.AMS_CHIP_API, form)) {
                yield return www;
                int chip = 0;
                // A reply of " 120\n" trims to 120 and becomes User.chip. A network error or a
                // non-integer reply leaves the balance as it was and reports false.
                if (www.error == null && int.TryParse(www.text.Trim(), out chip)) {
                    User.chip = chip;
                    success = true;
                } else {
                    Debug.Log("Failed CollectPointChip " + action + " : " + (www.error ?? www.text));
                }
            }
            Debug.Log("chip:" + User.chip);
            // The callback is optional, and the balance is logged on both paths.
            if (callback != null) {
                callback(success);
            }
        }
    }
}
