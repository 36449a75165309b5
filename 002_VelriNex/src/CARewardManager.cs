/*
 * Opens a full-screen reward web view over the game and closes it again, keeping one persistent
 * instance across scenes. OnOpen builds the page URL from server binds, the user ID and a SHA-1
 * hash, then pauses banners and shows Obj_BackApp together with the view. OnClose, or the app
 * going to the background, fires the "car" ChipAPI call, hides Obj_BackApp and destroys the view;
 * banners resume on close or when the app returns. The webView field is the shared state: while it
 * refers to a live view, OnOpen does nothing more.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using System.Text;
using VelriNex;
/*
CARewardManagerの利用方法
　使用するシーンにobjをGameObjectで使用するオブジェクトを入れておく。
　OnOpen()でCA広告が開く
　OnClose()でCA広告を閉じる
　OnClose()でCA広告を閉じた後のポップアップ表示に関する処理はしていない
　上記の処理は使用する側で存在しないかもしれないので、基本的にSendMessageで送る立ち位置で使用していただきたい。
　作っているが消していないObjectがあるので必要に応じて確認してください。
*/
public class CARewardManager : MonoBehaviour
{
    public static CARewardManager instance = null;
    private string objectName = "CARewardManager";
    WebViewObject webView;

    public GameObject Obj_BackApp;
    // Use this for initialization
    void Start()
    {
        // A later copy destroys itself before touching Obj_BackApp, so only the first instance
        // stays registered in instance.
        if (CARewardManager.instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        CARewardManager.instance = this;
        DontDestroyOnLoad(this.gameObject);
        this.name = objectName;
        Obj_BackApp.SetActive(false);
    }

    public void OnOpen()
    {
        // CAFlag
        PlayerPrefs.SetInt("car", 1);
        // The "car" flag is written before this check, so it is set even when a view is already
        // open.
        if (this.webView != null)
        {// 既に作っている場合は作らない
            // Once a destroyed view is gone, Unity's equality makes webView compare as null, so a
            // later OnOpen builds a fresh one.
            return;
        }

        // 広告を止める
        if (AdManager.ins != null)
        {
            AdManager.ins.PauseShowingBanner();
        }

        Debug.Log(Server.GetBind("webview_domain_ca"));

        string url = Server.GetBind("careward_webview");
        string mediaID = Server.GetBind("careward_mediaid");
        string api_Key = Server.GetBind("careward_api_key");
        string userId = IDManager.instance.userID;

        // The hash is SHA-1 over userId followed by the API key in UTF-8, written as lowercase hex
        // with two digits per byte. For example, byte 0x0A gives "0a", so the 20 bytes become a
        // 40-character string.
        SHA1 HASH = new SHA1CryptoServiceProvider();
        UTF8Encoding UE = new UTF8Encoding();
        byte[] bytes = UE.GetBytes(userId + api_Key);
        byte[] hash = HASH.ComputeHash(bytes);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(string.Format("{0,0:x2}", hash[i]));
        }

        string str_hash = sb.ToString();
        Obj_BackApp.SetActive(true);

        this.webView = (new GameObject("CAReward_Wall_WebView")).AddComponent<WebViewObject>();
        DontDestroyOnLoad(this.webView);

        // url is a format template: {0} takes the media ID, {1} the user ID and {2} the hex hash.
        string call_url = string.Format(url, mediaID, userId, str_hash);
        // Messages posted from the page are ignored, and a fixed iPhone Safari user-agent string
        // is sent.
        webView.Init((msg) =>
        {
        },
        false,
        "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");

        webView.SetVisibility(true);

        webView.SetMargins(0, 80, 0, 0);
        webView.LoadURL(call_url, Server.GetBind("webview_domain_ca"));
    }

    /// <summary>
    /// The reward call and the teardown run regardless of whether a web view is open; closing an
    /// open one also restores the banners paused in OnOpen.
    /// </summary>
    public void OnClose()
    {
        // リワード用のAPiを叩く
        ServerManager.instance.ChipAPI("car", 0, (res) =>
        {
        });
        Obj_BackApp.SetActive(false);

        if (this.webView != null)
        {
            GameObject.Destroy(this.webView.gameObject);
            if (AdManager.ins != null)
            {
                AdManager.ins.ResumeShowingBanner();
            }
        }
    }
    /// <summary>
    /// Going to the background closes an open view as OnClose does, reward call included, but
    /// leaves banners paused. Returning to the foreground resumes banners whether or not a view was
    /// open.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Obj_BackApp.SetActive(false);
            if (this.webView != null)
            {
                // リワード用のAPiを叩く
                ServerManager.instance.ChipAPI("car", 0, (res) =>
                {
                });
                GameObject.Destroy(this.webView.gameObject);
            }
        }
        else
        {
            if (AdManager.ins != null)
            {
                AdManager.ins.ResumeShowingBanner();
            }
        }
    }
}
