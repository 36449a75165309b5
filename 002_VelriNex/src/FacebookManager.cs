/*
 * Drives Audience Network ads: a 50-high AdView banner, interstitials, rewarded video, and native
 * ads kept per slot index. Each format has a status field. A Request method moves it to Loading
 * and hooks SDK delegates, and those delegates move it to DidLoad or back to Ready. Once
 * Server.bind has entries, Update marks the manager inited, shows any format that reaches DidLoad,
 * and counts down the timeouts of a loading interstitial or rewarded video. Interstitial and
 * rewarded requests show the indicator and end through AdManager.DelayInterCallback, and rewarded
 * also holds AdManager's no-ad lock under gameObject.name. A failed banner or slot-0 native ad
 * hands over to AdManager.ShowBanner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AudienceNetwork;
using AudienceNetwork.Utility;
using UnityEngine.UI;
using VelriNex;

public class FacebookManager : MonoBehaviour
{
    public enum REWARDED_AD_STATUS
    {
        Ready,
        Loading,
        DidLoad,
        Showing,
        DidFailWithError
    }
    public enum ADVIEW_STATUS
    {
        Ready,
        Loading,
        DidLoad,
        Showing,
        DidFailWithError
    }
    public enum INTERSTITIAL_STATUS
    {
        Ready,
        Loading,
        DidLoad,
        Showing,
        DidFailWithError
    }
    public enum NATIVE_AD_STATUS
    {
        Ready,
        Loading,
        DidLoad,
        DidFailWithError
    }
    /// <summary>
    /// Statuses start at Loading, which every Request method treats as busy, until Start sets them
    /// to Ready.
    /// </summary>
    public REWARDED_AD_STATUS rewardedAdStatus = REWARDED_AD_STATUS.Loading;
    public ADVIEW_STATUS adviewStatus = ADVIEW_STATUS.Loading;
    public INTERSTITIAL_STATUS interStatus = INTERSTITIAL_STATUS.Loading;
    public class NativeAdStruct
    {
        public NativeAd nativeAd;
        public GameObject objNativeAd;
        public NATIVE_AD_STATUS nativeAdStatus;
    }
    /// <summary>
    /// Keyed by native slot index, the same index used into nativeAdKey; slot 0 is the native
    /// banner shown in objBannerNativeAd.
    /// </summary>
    public Dictionary<int, NativeAdStruct> nativeAdLists = new Dictionary<int, NativeAdStruct>();

    /// <summary>
    /// Server bind keys for native placement IDs, indexed by nativeAdID, so ID 3 reads the bind
    /// "facebook_native_shop". Valid IDs are 0 to 5.
    /// </summary>
    private string[] nativeAdKey = {
        "facebook_native_banner",
        "facebook_native_prod1",
        "facebook_native_prod2",
        "facebook_native_shop",
        "facebook_native_clearpopup",
        "facebook_native_gameoverpopup",
    };

    /// <summary>
    /// Set by Init once server binds exist. The rewarded, banner, interstitial and native requests
    /// stop early while it is false.
    /// </summary>
    public bool isInited;

    public static FacebookManager instance = null;

    #region Rewarded Video API
    public void RequestRewardedVideoAd()
    {
        if (!isInited)
        {
            Debug.LogError("Not Inited");
            return;
        }
        // Loading, DidLoad or Showing means an ad is already in flight or on screen, so only one
        // rewarded ad exists at a time.
        if (rewardedAdStatus == REWARDED_AD_STATUS.Loading || rewardedAdStatus == REWARDED_AD_STATUS.DidLoad || rewardedAdStatus == REWARDED_AD_STATUS.Showing)
        {
            Debug.Log("adview did load.");
            //Do nothing
        }
        else
        {
            // The previous ad object is disposed before being replaced, so only the newest one
            // keeps delegates registered.
            if (this.rewardedVideoAd != null)
            {
                this.rewardedVideoAd.Dispose();
            }
            this.rewardedVideoAd = new RewardedVideoAd(Server.GetBind("facebook_rewardview"));
            this.rewardedVideoAd.Register(this.gameObject);
            rewardedAdStatus = REWARDED_AD_STATUS.Loading;
            // Set delegates to get notified on changes or when the user interacts with the ad.
            this.rewardedVideoAd.RewardedVideoAdDidLoad = (delegate ()
            {
                Debug.Log("RewardedVideo ad loaded.");
                // DidLoad makes Update call ShowRewardedVideoAd on the next frame.
                rewardedAdStatus = REWARDED_AD_STATUS.DidLoad;
            });
            this.rewardedVideoAd.RewardedVideoAdDidFailWithError = (delegate (string error)
            {
                Debug.Log("RewardedVideo ad failed to load with error: " + error);
                IndicatorManager.instance.Hide(gameObject);
                // Ready lets the next request build a new ad. The indicator, the no-ad lock and
                // the mute are all released here, just as on close.
                rewardedAdStatus = REWARDED_AD_STATUS.Ready;

                AdManager.instance.DelayInterCallback();

                AdManager.UnlockNoAD(gameObject.name);
                SoundManager.Instance.MuteOFF();

            });
            this.rewardedVideoAd.RewardedVideoAdWillLogImpression = (delegate ()
            {
                Debug.Log("RewardedVideo ad logged impression.");
            });
            this.rewardedVideoAd.RewardedVideoAdDidClick = (delegate ()
            {
                Debug.Log("RewardedVideo ad clicked.");
            });
            this.rewardedVideoAd.RewardedVideoAdDidClose = (delegate ()
            {
                // The reward is granted on every close of the ad, using the point value read from
                // the "facebook_video_point" bind.
                AdManager.ins.adConfig.DidReward(Server.GetBind("facebook_video_point"));
                IndicatorManager.instance.Hide(gameObject);
                rewardedAdStatus = REWARDED_AD_STATUS.Ready;

                AdManager.instance.DelayInterCallback();

                AdManager.UnlockNoAD(gameObject.name);
                SoundManager.Instance.MuteOFF();

            });
            this.rewardedVideoAd.LoadAd();

            // The indicator stays up until a fail, close or timeout delegate hides it.
            IndicatorManager.instance.Show(gameObject);

            // The lock taken here is released by the fail or close delegates, or by the timeout's
            // CloseRewardedVideoAd.
            AdManager.LockNoAD(gameObject.name);

            float waitCloseInter = 5.0f;
            // A missing or non-numeric bind falls back to 5 seconds; the load is given up after it.
            if (float.TryParse(Server.GetBind("interstitial_timeout_facebook"), out waitCloseInter))
            {
            }
            else
            {
                waitCloseInter = 5.0f;
            }
            // Update counts this down only while the status stays Loading.
            rewardedVideoTimeoutTimer = waitCloseInter;
        }
    }
    public void ShowRewardedVideoAd()
    {
        if (this.rewardedVideoAd != null &&
            rewardedAdStatus == REWARDED_AD_STATUS.DidLoad)
        {
            this.rewardedVideoAd.Show();
            // Showing stops Update from calling Show again. The mute set here is lifted by the
            // fail or close delegate.
            rewardedAdStatus = REWARDED_AD_STATUS.Showing;

            SoundManager.instance.MuteON();
        }
    }
    /// <summary>
    /// Only a Loading or DidLoad ad is abandoned here. A Showing ad is left to its close delegate,
    /// which grants the reward.
    /// </summary>
    public void CloseRewardedVideoAd()
    {
        if (this.rewardedVideoAd != null &&
            (rewardedAdStatus == REWARDED_AD_STATUS.Loading || rewardedAdStatus == REWARDED_AD_STATUS.DidLoad))
        {
            this.rewardedVideoAd.Dispose();
            IndicatorManager.instance.Hide(this.gameObject);
            rewardedAdStatus = REWARDED_AD_STATUS.Ready;

            AdManager.instance.DelayInterCallback();

            AdManager.UnlockNoAD(gameObject.name);
        }
    }
    #endregion

    #region Banner API
    public void RequestNativeAdBanner()
    {
        if (adviewStatus == ADVIEW_STATUS.Showing)
        {
            return;
        }
        // Slot 0 is requested into objBannerNativeAd, which is activated only after the ad loads.
        // Nothing is requested while the AdView banner is Showing.
        instance.RequestNativeAd(objBannerNativeAd, 0, () => { objBannerNativeAd.SetActive(true); });
    }
    public void CloseNativeAdBanner()
    {
        objBannerNativeAd.SetActive(false);
        // Disposes slot 0 and marks it Ready, so the next RequestNativeAdBanner creates a new ad.
        CloseNativeAd(0);
    }
    public void RequestBanner()
    {
        if (!isInited)
        {
            Debug.LogError("Not Inited");
            return;
        }
        if (adviewStatus == ADVIEW_STATUS.Loading || adviewStatus == ADVIEW_STATUS.DidLoad || adviewStatus == ADVIEW_STATUS.Showing)
        {
            Debug.Log("adview did load.");
            //Do nothing
        }
        else
        {
            Debug.Log("Request Banner");
            if (this.adView != null)
            {
                this.adView.Dispose();
            }
            // The unit ID comes from the "facebook_banner" bind, at the SDK's 50-high banner size.
            this.adView = new AdView(Server.GetBind("facebook_banner"), AdSize.BANNER_HEIGHT_50);
            this.adView.Register(this.gameObject);
            adviewStatus = ADVIEW_STATUS.Loading;
            // Set delegates to get notified on changes or when the user interacts with the ad.
            this.adView.AdViewDidLoad = (delegate ()
            {
                Debug.Log("Ad view loaded.");
                // DidLoad makes Update call ShowBanner on the next frame.
                adviewStatus = ADVIEW_STATUS.DidLoad;
            });
            this.adView.AdViewDidFailWithError = (delegate (string error)
            {
                Debug.Log("Ad view failed to load with error: " + error);
                adviewStatus = ADVIEW_STATUS.Ready;
                // A failed load passes a list containing only FACEBOOK to AdManager.ShowBanner,
                // which runs as a coroutine on this object.
                var bannerIDs = new AdManager.BannerTypes[]
                {
                        AdManager.BannerTypes.FACEBOOK
                };
                StartCoroutine(AdManager.instance.ShowBanner(bannerIDs));
            });
            this.adView.AdViewWillLogImpression = (delegate ()
            {
                Debug.Log("Ad view logged impression.");
            });
            this.adView.AdViewDidClick = (delegate ()
            {
                Debug.Log("Ad view clicked.");
            });
            this.adView.LoadAd();
        }
    }

    public void RequestInterstitial()
    {
        if (!isInited)
        {
            Debug.LogError("Not Inited");
            // Even without init, the delay callback runs, so AdManager's interstitial flow still
            // gets its continuation.
            AdManager.instance.DelayInterCallback();
            return;
        }
        if (interStatus == INTERSTITIAL_STATUS.Loading || interStatus == INTERSTITIAL_STATUS.DidLoad || interStatus == INTERSTITIAL_STATUS.Showing)
        {
            Debug.Log("Interstitial did load.");
            //Do nothing
        }
        else
        {
            Debug.Log("Request Interstitial");
            if (this.interstitialAd != null)
            {
                this.interstitialAd.Dispose();
            }
            // The unit ID bind is "facebook_" plus AdManager's current interstitial_type, so a
            // type X reads the bind "facebook_X".
            this.interstitialAd = new InterstitialAd(Server.GetBind("facebook_" + AdManager.instance.interstitial_type));
            this.interstitialAd.Register(this.gameObject);
            interStatus = INTERSTITIAL_STATUS.Loading;
            // Set delegates to get notified on changes or when the user interacts with the ad.
            this.interstitialAd.InterstitialAdDidLoad = (delegate ()
            {
                Debug.Log("Interstitial ad loaded.");
                interStatus = INTERSTITIAL_STATUS.DidLoad;
            });
            this.interstitialAd.InterstitialAdDidFailWithError = (delegate (string error)
            {
                Debug.Log("Interstitial ad failed to load with error: " + error);
                IndicatorManager.instance.Hide(gameObject);
                interStatus = INTERSTITIAL_STATUS.Ready;

                AdManager.instance.DelayInterCallback();

                AdManager.InterTypes[] interTypes = new AdManager.InterTypes[]
                {
                    AdManager.InterTypes.FACEBOOK// 最後のリストには自分自身を入れる。 
                };

                // After a failure, slot 0 is deactivated and AdManager.ShowInterstitial is called
                // again with only FACEBOOK in the list and an empty completion callback.
                AdManager.instance.DeactiveInterstitial(0);
                AdManager.instance.ShowInterstitial(AdManager.instance.interstitial_type, () => { }, interTypes);

            });
            this.interstitialAd.InterstitialAdWillLogImpression = (delegate ()
            {
                Debug.Log("Interstitial ad logged impression.");
            });
            this.interstitialAd.InterstitialAdDidClick = (delegate ()
            {
                Debug.Log("Interstitial ad clicked.");
            });
            this.interstitialAd.InterstitialAdDidClose = (delegate ()
            {
                IndicatorManager.instance.Hide(gameObject);
                // Closing returns the status to Ready and hands control back through
                // DelayInterCallback. No reward is involved.
                interStatus = INTERSTITIAL_STATUS.Ready;

                AdManager.instance.DelayInterCallback();
            });
            this.interstitialAd.LoadAd();

            IndicatorManager.instance.Show(gameObject);

            float waitCloseInter = 5.0f;
            // A missing or non-numeric bind falls back to 5 seconds; the load is given up after it.
            if (float.TryParse(Server.GetBind("interstitial_timeout_facebook"), out waitCloseInter))
            {
            }
            else
            {
                waitCloseInter = 5.0f;
            }
            interTimeoutTimer = waitCloseInter;
        }
    }
    public void ShowInterstitial()
    {
        if (this.interstitialAd != null &&
            interStatus == INTERSTITIAL_STATUS.DidLoad)
        {
            this.interstitialAd.Show();
            // Showing stops Update from calling Show again each frame.
            interStatus = INTERSTITIAL_STATUS.Showing;
        }
    }
    /// <summary>
    /// Called by the Update timeout. Only a Loading or DidLoad ad is disposed; a Showing one
    /// finishes through its close delegate.
    /// </summary>
    public void CloseInterstitial()
    {
        if (this.interstitialAd != null &&
            (interStatus == INTERSTITIAL_STATUS.Loading || interStatus == INTERSTITIAL_STATUS.DidLoad))
        {
            this.interstitialAd.Dispose();
            IndicatorManager.instance.Hide(this.gameObject);
            interStatus = INTERSTITIAL_STATUS.Ready;

            AdManager.instance.DelayInterCallback();
        }
    }
    public void ShowBanner()
    {
        if (this.adView != null &&
            adviewStatus == ADVIEW_STATUS.DidLoad)
        {
            // The ad is shown at the converted screen height minus the 50-high banner, so a
            // converted height of 640 gives Show(590).
            var heightReal = AdUtility.convert((float)Screen.height);
            this.adView.Show(heightReal - 50);
            adviewStatus = ADVIEW_STATUS.Showing;
        }
    }
    public void CloseBanner()
    {
        if (this.adView != null)
        {
            // Disposing and resetting to Ready lets a later RequestBanner build a new AdView.
            this.adView.Dispose();
            adviewStatus = ADVIEW_STATUS.Ready;
        }
    }
    #endregion

    #region Native AD API
    /// <summary>
    /// Unknown IDs are ignored. The entry stays in the dictionary as Ready, so the next request for
    /// that ID adds a new ad without disposing this one again.
    /// </summary>
    public void CloseNativeAd(int nativeAdID)
    {
        if (nativeAdLists.ContainsKey(nativeAdID))
        {
            if (nativeAdLists[nativeAdID].nativeAd != null)
            {
                nativeAdLists[nativeAdID].nativeAd.Dispose();
            }
            nativeAdLists[nativeAdID].nativeAdStatus = NATIVE_AD_STATUS.Ready;
        }
    }
    /// <summary>
    /// Loads a native ad for slot nativeAdID and fills the named Text and Image children of
    /// objNativeAd once it arrives. didLoadCallback, if given, runs after the texts are filled.
    /// </summary>
    public void RequestNativeAd(GameObject objNativeAd, int nativeAdID, Action didLoadCallback = null, bool cache=false)
    {
        if (!isInited)
        {
            Debug.LogError("Not Inited");
            return;
        }
        if (nativeAdLists.ContainsKey(nativeAdID))
        {
            // A loaded ad is kept when cache is true; otherwise it, like one still loading or
            // failed, is disposed and replaced by a fresh request.
            if (nativeAdLists[nativeAdID].nativeAdStatus == NATIVE_AD_STATUS.DidLoad)
            {
                if (cache)
                {
                    return;
                }
                nativeAdLists[nativeAdID].nativeAd.Dispose();
            }
            else if (nativeAdLists[nativeAdID].nativeAdStatus != NATIVE_AD_STATUS.Ready)
            {
                nativeAdLists[nativeAdID].nativeAd.Dispose();
            }
        }
        if (objNativeAd == null)
        {
            Debug.LogError("Failed RequestNativeAd because not found objNativeAd");
            return;
        }

        NativeAdStruct nativeAdStruct = new NativeAdStruct();
        // The ID must index nativeAdKey, so 0 to 5; anything else is logged and no ad is created.
        if (nativeAdID < 0 || nativeAdID >= nativeAdKey.Length)
        {
            Debug.LogError("Failed RequestNativeAd because not found nativeAdId in nativeAdKey:" + nativeAdID);
            return;
        }
        var nativeAd = new NativeAd(Server.GetBind(nativeAdKey[nativeAdID]));
        nativeAdStruct.nativeAd = nativeAd;
        nativeAdStruct.nativeAdStatus = NATIVE_AD_STATUS.Loading;
        nativeAdStruct.objNativeAd = objNativeAd;
        Button[] buttons = new Button[3];
        // use Arrays to insert buttons
        int buttonIndex = 0;
        for (; buttonIndex < 3; buttonIndex++)
        {
            // Button_1 is always looked up. Button_2 and Button_3 are looked up only when the
            // "facebook_native_ad_enable_tap_image" bind is "1". Buttons that are not found stay
            // null in the array.
            if (buttonIndex >= 1 && Server.GetBind("facebook_native_ad_enable_tap_image") != "1")
            {
                break;
            }
            var objButton = objNativeAd.FindDeep("Button_" + (buttonIndex + 1), true);
            if (objButton != null)
            {
                buttons[buttonIndex] = objButton.GetComponent<Button>();
            }
        }


        // The manager's own GameObject, not objNativeAd, is registered for impressions, along with
        // the found buttons as click targets.
        nativeAd.RegisterGameObjectForImpression(gameObject, buttons);
        // A new struct replaces any old entry for this ID, so the delegates below look up the
        // newest request's object.
        if (nativeAdLists.ContainsKey(nativeAdID))
        {
            nativeAdLists[nativeAdID] = nativeAdStruct;
        }
        else
        {
            nativeAdLists.Add(nativeAdID, nativeAdStruct);
        }

        // Set delegates to get notified on changes or when the user interacts with the ad.
        nativeAd.NativeAdDidLoad = (delegate ()
        {
            Debug.Log("Native ad loaded.");
            Debug.Log("Loading images...");
            var texts = new Text[4];
            String[] objNames = { "Text_Title", "Text_SocialContext", "Text_CallToAction", "Text_AdChoice" };
            // Values line up by index with objNames. The ad-choice text falls back to "広告" when
            // the SDK gives null or empty.
            String[] values =
            {
                nativeAd.Title,
                nativeAd.SocialContext,
                nativeAd.CallToAction,
                (nativeAd.AdChoicesText == String.Empty || nativeAd.AdChoicesText == null)
            ? "広告" : nativeAd.AdChoicesText,
            };
            // This null check is on the captured objNativeAd, but the lookup below goes through
            // the dictionary entry for the ID.
            if (objNativeAd != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    var obj = nativeAdLists[nativeAdID].objNativeAd.FindDeep(objNames[i], true);
                    if (obj != null)
                    {
                        texts[i] = obj.GetComponent<Text>();
                        if (i == 0)
                        {
                            // Titles over 20 characters are cut to 20 and given an ellipsis,
                            // e.g. 25 characters become 20 plus "…".
                            if (values[i].Length > 20)
                            {
                                texts[i].text = values[i].Substring(0, 20) + "…";
                            }
                            else
                            {
                                texts[i].text = values[i];
                            }

                        }
                        else
                        {
                            texts[i].text = values[i];
                        }

                    }
                }
            }
            // The status becomes DidLoad before the images are fetched, so a cached request
            // returns early even while images are still loading.
            nativeAdLists[nativeAdID].nativeAdStatus = NATIVE_AD_STATUS.DidLoad;

            // Each of the three image loads runs as its own coroutine and fills its sprite only if
            // the child named Image_AdChoice, Image_Icon or Image_Cover is found.
            StartCoroutine(nativeAdStruct.nativeAd.LoadAdChoicesImage(nativeAdStruct.nativeAd.AdChoicesImageURL, () =>
            {
                if (objNativeAd != null)
                {
                    var obj = nativeAdLists[nativeAdID].objNativeAd.FindDeep("Image_AdChoice", true);
                    if (obj != null)
                    {
                        var image = obj.GetComponent<Image>();
                        image.sprite = nativeAd.AdChoicesImage;
                    }
                }
            }));
            StartCoroutine(nativeAdStruct.nativeAd.LoadIconImage(nativeAdStruct.nativeAd.IconImageURL, () =>
            {
                if (objNativeAd != null)
                {
                    var obj = nativeAdLists[nativeAdID].objNativeAd.FindDeep("Image_Icon", true);
                    if (obj != null)
                    {
                        var image = obj.GetComponent<Image>();
                        image.sprite = nativeAd.IconImage;
                    }
                }
            }));
            StartCoroutine(nativeAdStruct.nativeAd.LoadCoverImage(nativeAdStruct.nativeAd.CoverImageURL, () =>
            {
                if (objNativeAd != null)
                {
                    var obj = nativeAdLists[nativeAdID].objNativeAd.FindDeep("Image_Cover", true);
                    if (obj != null)
                    {
                        var image = obj.GetComponent<Image>();
                        image.sprite = nativeAd.CoverImage;
                    }
                }
            }));
            // The callback is invoked right after the image loads start, so the slot may become
            // visible before its images arrive.
            if (didLoadCallback != null)
            {
                didLoadCallback();
            }
        });
        nativeAd.NativeAdDidFailWithError = (delegate (string error)
        {
            Debug.Log("Native ad failed to load with error: " + error);
            nativeAdLists[nativeAdID].nativeAdStatus = NATIVE_AD_STATUS.DidFailWithError;

            // Only slot 0, the native banner, falls back to AdManager.ShowBanner, with a list
            // holding FACEBOOK_NATIVE. Other slots just stay marked failed.
            if (nativeAdID == 0)
            {
                var bannerIDs = new AdManager.BannerTypes[]
                {
                        AdManager.BannerTypes.FACEBOOK_NATIVE
                };
                StartCoroutine(AdManager.instance.ShowBanner(bannerIDs));
            }
        });
        nativeAd.NativeAdWillLogImpression = (delegate ()
        {
        });
        nativeAd.NativeAdDidClick = (delegate ()
        {
        });

        nativeAd.LoadAd();
    }
    #endregion

    /// <summary>
    /// The slot-0 native banner target, activated by RequestNativeAdBanner once its ad loads.
    /// </summary>
    public GameObject objBannerNativeAd;
    #region Private property
    private AdView adView;
    private RewardedVideoAd rewardedVideoAd;
    private InterstitialAd interstitialAd;
    #endregion

    private void Init()
    {
        // All unit IDs come from Server.bind, so init waits until it holds at least one entry.
        // Update retries every frame until then.
        if (Server.bind == null || Server.bind.Count <= 0)
        {
            return;
        }
        isInited = true;
    }
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        // The name becomes "FacebookManager". It is also the key that this class passes to
        // AdManager.LockNoAD and UnlockNoAD.
        gameObject.name = this.GetType().ToString();
        adviewStatus = ADVIEW_STATUS.Ready;
        interStatus = INTERSTITIAL_STATUS.Ready;
        rewardedAdStatus = REWARDED_AD_STATUS.Ready;
    }
    /// <summary>
    /// Seconds left before a loading interstitial is abandoned. It is set per request from the
    /// timeout bind.
    /// </summary>
    public float interTimeoutTimer = 0;

    /// <summary>
    /// Seconds left before a loading rewarded video is abandoned. It is set from the same timeout
    /// bind as the interstitial.
    /// </summary>
    public float rewardedVideoTimeoutTimer = 0;

    void Update()
    {
        if (!isInited)
        {
            Init();
        }
        else
        {
            // A banner is shown as soon as it loads, with no caller needed. ShowBanner moves it to
            // Showing, so this runs only once per load.
            if (adviewStatus == ADVIEW_STATUS.DidLoad)
            {
                ShowBanner();
            }
            #region interstitial
            if (interStatus == INTERSTITIAL_STATUS.Loading)
            {
                // While loading, the timer counts down per frame; at zero CloseInterstitial gives
                // up the load.
                interTimeoutTimer -= Time.deltaTime;
                // With a bind of "3", the timer hits zero after about 3 seconds of Loading, about
                // 180 frames at 60 fps, and CloseInterstitial resets the status to Ready.
                if (interTimeoutTimer <= 0)
                {
                    CloseInterstitial();
                }
            }
            else if (interStatus == INTERSTITIAL_STATUS.DidLoad)
            {
                ShowInterstitial();
            }
            #endregion
            #region ビデオ型リワード
            if (rewardedAdStatus == REWARDED_AD_STATUS.Loading)
            {
                rewardedVideoTimeoutTimer -= Time.deltaTime;
                // Timing out disposes the ad, hides the indicator and releases the no-ad lock
                // through CloseRewardedVideoAd.
                if (rewardedVideoTimeoutTimer <= 0)
                {
                    CloseRewardedVideoAd();
                }
            }
            else if (rewardedAdStatus == REWARDED_AD_STATUS.DidLoad)
            {
                ShowRewardedVideoAd();
            }
            #endregion
        }
    }
}
