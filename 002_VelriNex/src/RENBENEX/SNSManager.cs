/*
 * Handles the results of Facebook and Twitter share requests and grants a chip reward for a
 * successful share, with a limit on rewarded shares per time window. Each "OK" status starts
 * limitCallShare, which fetches the server time, compares it with a window boundary stored in
 * PlayerPrefs and calls back with true or false. On true, the "shareChip" amount from the server
 * bindings is sent to ChipAPI. Both handlers clear App.isPostBoost when the status is "Cancel" or
 * anything other than "OK".
 */
using VelriNex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace RENBENEX {
    /// <summary>
    /// SNSに関係するシングルトンクラス
    /// </summary>
    public class SNSManager : SMonoBehaviour<SNSManager> {

        //application runtime share count
        int max_share_cnt = 0;
        int cnt = 0;
        static Action<bool> df = null;
        static Action<bool> dg = null;
        static Action<bool> dh = null;
        static Action<bool> di = null;

        void Awake() {
            DontDestroyOnLoad(gameObject);
            // The object survives scene loads and always carries this fixed name.
            name = "SNSManager";
        }

        //共有時のCallBack用メソッド
        public void OnPostFacebook(string status) {
            if (status == "OK") {
                Debug.Log("OnPostFacebook OK");
                StartCoroutine(limitCallShare((resLimitCallShare) => {
                    if (resLimitCallShare) {
                        //シェアできる場合(シェア回数押せなくなる。)

                        Debug.Log("OnPostFacebook OK boost:" + App.isPostBoost);
                        var share_chip = 0;
                        int.TryParse(Server.GetBind("shareChip", 0), out share_chip);
                        // An unparseable or zero "shareChip" value leaves share_chip at 0, and no
                        // chip request is sent.
                        if (share_chip > 0) {
                            ServerManager.instance.ChipAPI("addchip", share_chip, (res) => {
                                ReviewManager.instance.CheckPoint_Share();
                            });
                               
                        }
                        
                    }
                }));
            }
            else if (status == "Cancel") {
                Debug.Log("OnPostFacebook Cancel");
                App.isPostBoost = false;
            }
            else {
                Debug.Log("OnPostFacebook NotFound");
                App.isPostBoost = false;
            }
        }

        //共有時のCallBack用メソッド
        public void OnPostTwitter(string status) {
            if (status == "OK") {
                Debug.Log("OnPostTwitter OK");
                StartCoroutine(limitCallShare((resLimitCallShare) => {
                    if (resLimitCallShare) {
                        //シェアできる場合(シェア回数押せなくなる。)

                        Debug.Log("OnPostTwitter OK boost:" + App.isPostBoost);
                        var share_chip = 0;
                        int.TryParse(Server.GetBind("shareChip", 0), out share_chip);
                        if (share_chip > 0) {
                            ServerManager.instance.ChipAPI("addchip", share_chip, (res) => {
                                ReviewManager.instance.CheckPoint_Share();
                            });
                           
                        }
                       
                    }
                    // This runs after the limit check for both outcomes, but it does not run if
                    // limitCallShare stops early without calling back.
                    App.isPostBoost = false;
                }));
            }
            else if (status == "Cancel") {
                Debug.Log("OnPostTwitter Cancel");
                App.isPostBoost = false;
            }
            else {
                Debug.Log("OnPostTwitter NotFound");
                App.isPostBoost = false;
            }

        }
        public IEnumerator limitCallShare(Action<bool> callback) {
            yield return StartCoroutine(ServerManager.Instance.GetNowTime());

            // If the time fetch fails, the coroutine ends without invoking the callback, so no
            // reward is given and the stored count stays as it was.
            if (ServerManager.Instance.time == string.Empty) {
                Debug.Log("時間取得に失敗.");
                yield break;
            }

            int nowCallCnt = 0;
            if (PlayerPrefs.HasKey("nowCallCnt")) {
                nowCallCnt = PlayerPrefs.GetInt("nowCallCnt");
            }

            long nowTime = 0;
            long.TryParse(ServerManager.Instance.time, out nowTime);

            long oldTime = 0;
            if (PlayerPrefs.HasKey("oldTime")) {
                long.TryParse(PlayerPrefs.GetString("oldTime"), out oldTime);
            }

            int callLimit = 0;
            int.TryParse(Server.GetBind("limitShare_limit", 0), out callLimit);

            long nowCheckTime = 0;
            long oldCheckTime = 0;
            // Both times are formatted with the "limitShare_diff" format string and parsed back as
            // numbers, so only formats that produce digits can be compared; any other result
            // parses to 0 and ends the coroutine below.
            long.TryParse(UNIX_EPOCH.AddSeconds(nowTime).ToString(Server.GetBind("limitShare_diff", 0)), out nowCheckTime);
            long.TryParse(UNIX_EPOCH.AddSeconds(oldTime).ToString(Server.GetBind("limitShare_diff", 0)), out oldCheckTime);

            if (nowCheckTime == 0 || oldCheckTime == 0) {
                Debug.Log("データの取得に失敗");
                yield break;
            }

            Debug.Log("a:" + nowCheckTime + "/b:" + oldCheckTime + "");
            // oldTime holds the boundary saved after the last allowed share, so once the current
            // time reaches it in the chosen format, the count restarts at zero.
            if (nowCheckTime >= oldCheckTime) {
                nowCallCnt = 0;
            }

            // With a limit of 3 and no reset in between, three shares are rewarded and the fourth
            // gets the refusal dialog; an unparseable limit gives 0, and every share is refused.
            if (nowCallCnt < callLimit) {
                nowCallCnt++;
                callback(true);

                //次の入室可能時間を取得
                long dt = 0;
                long.TryParse(Server.GetBind("limitShare_diff_time", 0), out dt);
                // Each allowed share moves the boundary to the current time plus
                // "limitShare_diff_time" seconds.
                PlayerPrefs.SetString("oldTime", "" + (nowTime + dt));
            } else {
                callback(false);
                DialogManager.instance.ShowSubmitDialog(Server.GetBind("limitShare_limit_mes_jp", 0).Replace("%next_time%", UNIX_EPOCH.AddSeconds(oldTime).ToString(Server.GetBind("limitShare_next_time_range", 0))).Replace("%newline%", Environment.NewLine), (res) => {

                });
            }

            // The count is saved only after the callback has run, and it is written whether the
            // share was allowed or refused.
            PlayerPrefs.SetInt("nowCallCnt", nowCallCnt);
        }

        /// <summary>
        /// The epoch carries a nine-hour offset, so AddSeconds gives clock times nine hours ahead
        /// of UTC for both the window comparison and the dialog text.
        /// </summary>
        static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);
    }
}
