/*
 * Shows a popup offering free rewards through ad walls and reward videos, over a dimming filter.
 * Update reads the server's wall_order, passes it through AdManager.instance.GetOrder, splits it
 * on "|" and turns on up to five buttons to match the count. A button's 1-based ID picks an entry.
 * Wall entries open their wall directly, while video entries store a callback and first ask
 * AdManager to check the video. DidVerifyRewardVideo then either starts a one-second delay, after
 * which Update runs the stored callback, or shows a limit message.
 */
using UnityEngine;
using UnityEngine.UI;
using VelriNex;

public class FreePopup : MonoBehaviour
{
    public GameObject Free1;
    public GameObject Free2;
    public GameObject Free3;
    public GameObject Free4;
    public GameObject Free5;

    public TextMesh tmTitle;
    public TextMesh tmExplain1;
    public TextMesh tmExplain2;

    /// <summary>
    /// Entries from the latest split of wall_order. Action_Wall indexes them by button ID minus
    /// one.
    /// </summary>
    string[] wallOrders;

    /// <summary>
    /// Seconds left before delayRewardVideoCallback runs; 0 means no video is pending.
    /// </summary>
    float rewardVideoDelay = 0;
    System.Action delayRewardVideoCallback = null;
    string wall_order = "";

    public void Action_Close(string text)
    {
        // Closing suspends interstitials for only one second, while the wall cases suspend them
        // for 9999 seconds while a wall is open.
        AdManager.ins.DeactiveInterstitial(1f);

        FilterManager.Instance.HideFilter();
        Destroy(gameObject);
    }

    public void Action_Wall(string text)
    {
        int id = ButtonUtility.GetID(text);

        // Stops IDs beyond the number of listed entries; for example, with three entries, ID 4
        // returns here.
        if (wallOrders.Length < id) return;

        Debug.Log(wallOrders[id - 1]);
        switch (wallOrders[id - 1])
        {
            case "ca":
                AdManager.ins.DeactiveInterstitial(9999f);
                CARewardManager.instance.OnOpen();
                break;
            case "noah":
                AdManager.ins.DeactiveInterstitial(9999f);
                AD_NoahManager.instance.OpenWall();
                break;
            case "adstir":
                // The video launch is deferred. It runs only after DidVerifyRewardVideo reports
                // the video as showable and the delay expires in Update.
                delayRewardVideoCallback = () =>
                {
                    int videoId = 0;
                    // The video ID comes from a server bind and stays 0 if it does not parse.
                    int.TryParse(Server.GetBind("adstir_start_reward_video", 0), out videoId);
                    AdstirVideoReward.instance.Load(videoId);

                    if (AppAnalyticsManager.instance != null)
                    {
                        AppAnalyticsManager.instance.Count("adstir_video", "ad");
                    }
                };
                AdManager.ins.PopupBeforeRewardVideo("adstir", "rewardvideo", DidVerifyRewardVideo);
                break;
            case "noah_video":
                delayRewardVideoCallback = () =>
                {
                    AD_NoahManager.instance.ShowRewardVideo();

                    if (AppAnalyticsManager.instance != null)
                    {
                        AppAnalyticsManager.instance.Count("noah_video", "ad");
                    }
                };
                AdManager.ins.PopupBeforeRewardVideo("noah", "rewardvideo", DidVerifyRewardVideo);
                break;
            case "admob_video":
                delayRewardVideoCallback = () =>
                {
                    StartCoroutine(AD_AdMob.ins.ShowRewardVideo());

                    if (AppAnalyticsManager.instance != null)
                    {
                        AppAnalyticsManager.instance.Count("admob_video", "ad");
                    }
                };
                AdManager.ins.PopupBeforeRewardVideo("admob", "rewardvideo", DidVerifyRewardVideo);
                break;
            case "facebook_video":
                delayRewardVideoCallback = () =>
                {
                    FacebookManager.instance.RequestRewardedVideoAd();

                    if (AppAnalyticsManager.instance != null)
                    {
                        AppAnalyticsManager.instance.Count("facebook_video", "ad");
                    }
                };
                AdManager.ins.PopupBeforeRewardVideo("facebook", "rewardvideo", DidVerifyRewardVideo);
                break;
        }
    }

    void DidVerifyRewardVideo(bool showable)
    {
        if (showable)
        {
            rewardVideoDelay = 1f;
        }
        else
        {
            DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
            // %newline% in the language-specific message becomes a real line break; the dialog's
            // result is not used.
            DialogManager.instance.ShowSubmitDialog(Server.GetBind("limitRewardVideo_limit_mes_" + User.languageFile, 0).Replace("%newline%", System.Environment.NewLine), (res) =>
            {
            });
        }
    }

    void Start()
    {
        FilterManager.Instance.ShowFilter(-79f);

        //タイトル
        tmTitle.text = DataManager.Instance.tableSomething["FreePopup"][1];

        //注釈
        tmExplain1.text = DataManager.Instance.tableSomething["FreePopup"][2];
        tmExplain2.text = DataManager.Instance.tableSomething["FreePopup"][3];

        //ボタン設定
        Free1.SetActive(false);
        Free2.SetActive(false);
        Free3.SetActive(false);
        Free4.SetActive(false);
        Free5.SetActive(false);

        rewardVideoDelay = 0;
    }

    void Update()
    {

        // With a delay of 1 and 0.016-second frames, the callback fires on the frame where the
        // value first drops below zero, about 63 frames later.
        if(rewardVideoDelay > 0)
        {
            rewardVideoDelay -= Time.deltaTime;

            if(rewardVideoDelay < 0)
            {
                rewardVideoDelay = 0;

                if (delayRewardVideoCallback != null)
                    delayRewardVideoCallback();
            }
        }

        // The button count is refreshed every frame, so later changes to wall_order appear while
        // the popup is open. This step only turns buttons on; Start is what turns them all off.
        wall_order = Server.GetBind("wall_order", 0);
        if (wall_order == string.Empty) return;

        wall_order = AdManager.instance.GetOrder(wall_order, true);

        //表示数調整
        wallOrders = wall_order.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
        int itemCount = wallOrders.Length;
        if (itemCount >= 1) Free1.SetActive(true);
        if (itemCount >= 2) Free2.SetActive(true);
        if (itemCount >= 3) Free3.SetActive(true);
        if (itemCount >= 4) Free4.SetActive(true);
        if (itemCount >= 5) Free5.SetActive(true);
    }
}
