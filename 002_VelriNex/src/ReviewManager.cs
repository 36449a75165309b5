/*
 * Decides, from server-supplied settings, when to unlock features and when to ask the player for a
 * store review or a support mail. Init waits for ServerManager, copies the bound settings into
 * fields and fills useDics with one token list per feature key. Game code calls the CheckPoint
 * methods at launch, resume, share, stage start, purchase and tap events, and Update watches
 * User.chip; these call Unlock or Lock, which write unlock_ flags to PlayerPrefs and may start the
 * review dialog. InvisibleWallButton then compares those stored flags against the configured
 * walls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelriNex;

public class ReviewManager : MonoBehaviour {
    public static ReviewManager instance = null;

    /// <summary>
    /// Only 1 lets LeadReviewOrMailto show anything; a missing setting parses to 0.
    /// </summary>
    [SerializeField]
    private int is_review_or_mailto;
    [SerializeField]
    private long nowTime = 0;
    [SerializeField]
    private long dt = 0;
    [SerializeField]
    private int limitStartUpCnt;
    [SerializeField]
    private string review_or_mailto_stage;
    [SerializeField]
    private string review_or_mailto_chara;
    [SerializeField]
    private int limit_lead_review_or_mail_cnt;
    [SerializeField]
    private int is_lead_review_or_mail_start;
    [SerializeField]
    private int is_cnt_app_start;
    [SerializeField]
    private int is_cnt_app_pause;
    [SerializeField]
    private int review_or_mailto_share_cnt;
    [SerializeField]
    private int virtual_coin_greater_or_equal;
    [SerializeField]
    private int virtual_coin_less_or_equal;

    /// <summary>
    /// Each key's setting is a '|'-separated token list: review opens the dialog, wall stores 1 on
    /// unlock, and or_wall stores the list length, which is seven.
    /// </summary>
    private string [] useKeyList = {
        "use_interval",
        "use_stage",
        "use_chara_buy",
        "use_share",
        "use_virtual_coin_greater_or_equal",
        "use_virtual_coin_less_or_equal",
        "use_tap"
    };

    /// <summary>
    /// Filled once by Init; Lock, Unlock and InvisibleWallButton index it directly, so they need
    /// Init to have finished.
    /// </summary>
    private Dictionary<string,string> useDics = new Dictionary<string,string>();

    private ServerManager SM;
    
    [SerializeField]
    private bool isInit = false;
    [SerializeField]
    private bool isHeavyUser = false;

	/// <summary>
	/// Remember which side of each coin threshold was last reported, so Update calls Unlock or Lock
	/// only when User.chip crosses it.
	/// </summary>
	bool lock_virtual_coin_less_or_equal = false;
	bool lock_virtual_coin_greater_or_equal = false;

    ////////////////////////////////////

	//  起動後のチェックポイントで起動する（サーバーで認証）
    public void CheckPoint_Start(){
        // The check only logs; before Init the flag reads 0, so nothing further runs.
        if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}

        if (is_cnt_app_start == 1){
            StartCoroutine(GetStartUpCnt((bool res)=>{
                isHeavyUser = res;
                // A heavy user gets the use_interval unlock, and the launch count and window
                // restart, so a further unlock needs another full run of launches.
                if(is_lead_review_or_mail_start == 1){
                    if(isHeavyUser){
                        Unlock("use_interval");
                        PlayerPrefs.SetInt("nowStartUpCnt",0);
                        PlayerPrefs.SetString("limitLeadTime",""+(nowTime+dt));
                    }
                }
            }));
        }
    }

	//  復帰時のチェックポイントで起動する（サーバーで認証）
    public void CheckPoint_Pause(){
        if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}

        // A resume counts as a launch too, but only refreshes isHeavyUser without unlocking
        // anything.
        if(is_cnt_app_pause == 1){
            StartCoroutine(GetStartUpCnt((bool res)=>{
                isHeavyUser = res;
            }));
        }
    }

	//  SNS共有したチェックポイントで起動する
    public void CheckPoint_Share() {
		if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}
		
        int shareCnt = 0;
        if(PlayerPrefs.HasKey("shareCnt")){
            shareCnt = PlayerPrefs.GetInt("shareCnt");
        }
        shareCnt++;
        PlayerPrefs.SetInt("shareCnt",shareCnt);
        
        // Every Nth share unlocks; with N = 3 that is shares 3, 6 and 9. Zero turns the check off
        // and avoids dividing by zero.
        if(review_or_mailto_share_cnt != 0 && shareCnt % review_or_mailto_share_cnt == 0){
            Unlock("use_share");
        }
    }

	//  ステージを開始したチェックポイントで起動する
    public void CheckPoint_Stage(int stage){
		if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}
		
        // The setting is a '|'-separated stage list such as 3|10|25. TryParse leaves 0 for an
        // entry that isn't a number, so such an entry matches stage 0.
        string [] keys = review_or_mailto_stage.Split('|');
        foreach(string smKey in keys){
            int intKey = 0;
            int.TryParse(smKey,out intKey);
            if(intKey == stage){
                Unlock("use_stage");
            }
        }
    }

    public void CheckPoint_Key(string key){
		if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}
		
        string [] keys = review_or_mailto_stage.Split('|');
        foreach(string smKey in keys){
            if(smKey == key){
                Unlock("use_stage");
            }
        }
    }

	//  アイテムを購入したチェックポイントで起動する
    public void CheckPoint_CharaBuy(int id,int num){
		if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}
		
        // Entries are id/num pairs split by '|', e.g. 5/1|12/3; buying id 12 with num 3 matches
        // the second. Entries without a '/' are skipped.
        string [] chara = review_or_mailto_chara.Split('|');
        foreach(string charaInfo in chara){
            if(charaInfo.Split('/').Length < 2){
                continue;
            }
            int sampleId = 0;
            int.TryParse(charaInfo.Split('/')[0],out sampleId);
            int sampleNum = 0;
            int.TryParse(charaInfo.Split('/')[1],out sampleNum);
            if(sampleId == id && sampleNum == num){
                Unlock("use_chara_buy");
            }
        }
    }

	//  タップ回数のチェックポイントで起動する
    public void CheckPoint_Tap(double touch){
        double tapcnt= 1;
        // TryParse always assigns, so a missing or non-numeric setting gives 0, not 1; the double
        // modulo then yields NaN instead of throwing and the tapcnt != 0 test blocks the unlock.
        // With 50, touches 50, 100 and 150 unlock.
        double.TryParse(Server.GetBind("review_or_mailto_touch_cnt"),out tapcnt);
        if(touch % tapcnt == 0 && tapcnt != 0){
            Unlock("use_tap");
        }
    }

	//  使える機能が全て有効になっていれば、その時点で全ての壁は解除されている
    public bool InvisibleWallButton(){
        if(!isInit){Debug.LogError("初期化する前に呼ばれています.");}
        
        int active = 0;
        int active_max = 0;
        for(int idx = 0  ; idx < useKeyList.Length ; idx++){
            // The break makes each key count at most once toward active_max, whether it holds wall
            // or or_wall.
            string [] s = useDics[useKeyList[idx]].Split('|');
            for(int idx2 = 0 ; idx2 < s.Length ; idx2++){
                if(s[idx2] == "wall"){
                    active_max++;
                    break;
                }
                if(s[idx2] == "or_wall"){
                    active_max++;
                    break;
                }
            }

            // Sums stored flags: 1 per unlocked wall key and seven for an unlocked or_wall key, so
            // one or_wall unlock passes any setup. Example: three wall keys and one or_wall key
            // give active_max 4; two wall unlocks sum to 2 and fail, while the or_wall unlock
            // alone gives 7 and passes. With no walls configured the result is true.
            if(PlayerPrefs.HasKey("unlock_"+useKeyList[idx])){
                active += PlayerPrefs.GetInt("unlock_"+useKeyList[idx]);
            }
        }

        if(active >= active_max){
            return true;
        }

        return false;
    }

	private void Start()
	{
		// The singleton is claimed in Start rather than Awake; a later copy is destroyed and never
		// runs Init.
		if(instance != null)
            {
            Destroy(gameObject);
            return;
            }
        
        instance = this;
		DontDestroyOnLoad(gameObject);
		StartCoroutine(Init());
	}

    private IEnumerator Init()
    {
        SM = ServerManager.Instance;
        while(!SM.isServerInited){
            yield return null;
        }

        // Each TryParse leaves 0 when a setting is missing or not a number.
        int.TryParse(Server.GetBind("is_review_or_mailto"),out is_review_or_mailto);
        int.TryParse(Server.GetBind("limitStartUpCnt"),out limitStartUpCnt);
        review_or_mailto_stage = Server.GetBind("review_or_mailto_stage");
        review_or_mailto_chara = Server.GetBind("review_or_mailto_chara");
        int.TryParse(Server.GetBind("limit_lead_review_or_mail_cnt"),out limit_lead_review_or_mail_cnt);
        int.TryParse(Server.GetBind("is_lead_review_or_mail_start"),out is_lead_review_or_mail_start);
        int.TryParse(Server.GetBind("is_cnt_app_start"),out is_cnt_app_start);
        int.TryParse(Server.GetBind("is_cnt_app_pause"),out is_cnt_app_pause);
        int.TryParse(Server.GetBind("review_or_mailto_share_cnt"),out review_or_mailto_share_cnt);
        int.TryParse(Server.GetBind("virtual_coin_greater_or_equal"),out virtual_coin_greater_or_equal);
        int.TryParse(Server.GetBind("virtual_coin_less_or_equal"),out virtual_coin_less_or_equal);
        long.TryParse(Server.GetBind("limitLeadTime"),out dt);

        for(int idx = 0  ; idx < useKeyList.Length ; idx++){
            useDics.Add(useKeyList[idx],Server.GetBind(useKeyList[idx]));
        }

        isInit = true;
    }

    void Update()
    {
		if(!isInit) return;
		
 		// Example with a threshold of 100: chip falling from 150 to 90 unlocks once, staying at or
 		// below 100 does nothing more, and rising to 120 locks again.
 		if(User.chip <= virtual_coin_less_or_equal && !lock_virtual_coin_less_or_equal){
            lock_virtual_coin_less_or_equal = true;
            Unlock("use_virtual_coin_less_or_equal");
        }else
        if(User.chip > virtual_coin_less_or_equal && lock_virtual_coin_less_or_equal){
            lock_virtual_coin_less_or_equal = false;
            Lock("use_virtual_coin_less_or_equal");
        }

        if(User.chip >= virtual_coin_greater_or_equal && !lock_virtual_coin_greater_or_equal){
            lock_virtual_coin_greater_or_equal = true;
            Unlock("use_virtual_coin_greater_or_equal");
        }else
        if(User.chip < virtual_coin_greater_or_equal && lock_virtual_coin_greater_or_equal){
            lock_virtual_coin_greater_or_equal = false;
            Lock("use_virtual_coin_greater_or_equal");
        }
	}

    /// <summary>
    /// Resets the stored flag to 0 only for keys configured with wall or or_wall; review tokens are
    /// ignored here.
    /// </summary>
    private void Lock(string useKeyName){
        string [] s = useDics[useKeyName].Split('|');
        for(int idx = 0 ; idx < s.Length ; idx++){
            if(s[idx] == "wall"){
                PlayerPrefs.SetInt("unlock_"+useKeyName,0);
            }
            if(s[idx] == "or_wall"){
                PlayerPrefs.SetInt("unlock_"+useKeyName,0);
            }
        }
    }
    
    /// <summary>
    /// Handles every token in order, so a setting like review|wall both opens the dialog and stores
    /// 1.
    /// </summary>
    private void Unlock(string useKeyName){
        string [] s = useDics[useKeyName].Split('|');
        for(int idx = 0 ; idx < s.Length ; idx++){
            if(s[idx] == "review"){
                LeadReviewOrMailto();
            }
            if(s[idx] == "wall"){
                PlayerPrefs.SetInt("unlock_"+useKeyName,1);
            }
            if(s[idx] == "or_wall"){
                PlayerPrefs.SetInt("unlock_"+useKeyName,useKeyList.Length);
            }
        }
    }

    /// <summary>
    /// Counts launches inside a time window set by the server clock. It reports true once the count
    /// reaches limitStartUpCnt within the window, and false if the time request fails or the window
    /// has run out (a new one starts).
    /// </summary>
    private IEnumerator GetStartUpCnt(System.Action<bool> callback)
    {
        // The window is measured in server time rather than device time; a failed request reports
        // false without touching the launch count.
        using (WWW www = new WWW(Server.AMS_TIME))
        {
            yield return www;
            if (www.error != null ){
                Debug.Log("時間取得に失敗.");
                callback(false);
                yield break;
            }
            long.TryParse(www.text,out nowTime);
        }

        //起動カウントのロード
        int nowStartUpCnt = 0;
        if(PlayerPrefs.HasKey("nowStartUpCnt")){
            nowStartUpCnt = PlayerPrefs.GetInt("nowStartUpCnt");
        }
        nowStartUpCnt++;
        PlayerPrefs.SetInt("nowStartUpCnt",nowStartUpCnt);

        //起動制限時間の登録
        long dt = 0;
        long.TryParse(Server.GetBind("limitLeadTime"),out dt);
        // The first launch of a window fixes its end at nowTime + dt.
        if(nowStartUpCnt == 1){
            PlayerPrefs.SetString("limitLeadTime",""+(nowTime+dt));
        }

        //起動制限カウントのロード
        long limitLeadTime = 0;
        if(PlayerPrefs.HasKey("limitLeadTime")){
            long.TryParse(PlayerPrefs.GetString("limitLeadTime"),out limitLeadTime);
        }
        int limitStartUpCnt = 1;
        // TryParse overwrites the default of 1; a missing setting gives 0, which every count
        // meets.
        int.TryParse(Server.GetBind("limitStartUpCnt"),out limitStartUpCnt);
        
        //起動回数による閲覧の表示切り替え
        if(nowTime <= limitLeadTime || dt == 0){
            if(nowStartUpCnt >= limitStartUpCnt){
                callback(true);
            }else{
                callback(false);
            }
        }else{
            // 制限時間の更新
            PlayerPrefs.SetInt("nowStartUpCnt",0);
            PlayerPrefs.SetString("limitLeadTime",""+(nowTime+dt));
            callback(false);
        }
    }


    private void LeadReviewOrMailto(bool islimit = false){
        // Once the player has gone to review, the prompt never appears again.
        if(PlayerPrefs.HasKey("is_review")){
            if(PlayerPrefs.GetInt("is_review") == 1){
                return;
            }
        }

        if(is_review_or_mailto != 1){
            return;
        }
        
        DialogManager.instance.SetLabel("YES","NO","Cancel");

        string msg = Server.GetBind("leadReviewMsg1_" + User.languageFile);
        
        // Caps how often the prompt is shown; islimit true ignores the cap.
        int lead_review_or_mail_cnt = 0;
        if(PlayerPrefs.HasKey("lead_review_or_mail_cnt")){
            lead_review_or_mail_cnt = PlayerPrefs.GetInt("lead_review_or_mail_cnt");
        }
        if(lead_review_or_mail_cnt >= limit_lead_review_or_mail_cnt && !islimit){
            return;
        }



        DialogManager.instance.ShowSelectDialog(msg , (bool res1) => {
            // Any answer counts as one showing, so declining also uses up the cap.
            lead_review_or_mail_cnt++;
            PlayerPrefs.SetInt("lead_review_or_mail_cnt",lead_review_or_mail_cnt);
            // Yes leads to a second confirmation that opens the review page; no leads to an offer
            // to write a support mail.
            if ( res1 ) {
                msg = Server.GetBind("leadReviewMsg2_" + User.languageFile);
                DialogManager.instance.ShowSelectDialog(msg , (bool res2) => {
                    if ( res2 ) {
                        StartCoroutine(LateReview());
                    }
                });
            } else {
                msg = Server.GetBind("leadReviewMsg3_" + User.languageFile);
                DialogManager.instance.ShowSelectDialog(msg , (bool res3) => {
                    if ( res3 ) {
                        Application.OpenURL("mailto:support@mail.example");
                    }
                });
            }
        });
    }

	/// <summary>
	/// Grants reviewPoint chips only the first time: is_review is checked after the one-second wait
	/// and set before the chips are added, and the server call's result is ignored.
	/// </summary>
	public IEnumerator LateReview(){
        Application.OpenURL(Server.GetBind("review_url"));
        yield return new WaitForSeconds(1);
        if(PlayerPrefs.HasKey("is_review")){
            yield break;
        }
        PlayerPrefs.SetInt("is_review",1);

        int point = 0;
        int.TryParse(Server.GetBind("reviewPoint"),out point);

        User.chip += point;
        ServerManager.instance.ChipAPI("review",point,(bool res)=>{});
	}

    void OnApplicationPause(bool pauseStatus) {
        if(!isInit) return;
        
        // pauseStatus false means the app is resuming, which is treated as a launch checkpoint.
        if(!pauseStatus){
            CheckPoint_Pause();
        }
    }
}
