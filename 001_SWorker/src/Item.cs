/*
 * Drives one row of a purchasable producer list, keyed "AutoProd" plus the GameObject's numeric
 * name. The first Update runs Init to set the key and cache the managers. On every later frame,
 * while the key is set and DataManager reports isLoadedAll, LoadData reads the row's state from
 * DataManager's per-key dictionaries and table, recomputes cost and per-cycle output, and
 * refreshes texts, gauges and button states. OnTouch adds one cycle of output and counts taps
 * toward an interstitial ad. OnBuy charges the cost, raises the unit count, opens a locked row and
 * writes state back through SaveData. The list controller calls UpdateItem to swap icons by index.
 */
using UnityEngine;
using UnityEngine.UI;
using VelriNex;

public class Item : UnityEngine.EventSystems.UIBehaviour {
    [SerializeField]
    public GameObject     Root;
    [SerializeField]
    public GameObject     Header;
    [SerializeField]
    public GameObject     NotOpen;

    [SerializeField]
    public Button         btBt_NotOpen;
    [SerializeField]
    public Text           uiText_NotOpenCost;

    [SerializeField]
    public Image          uiBt_Icon;
    [SerializeField]
    public Button         btBt_Icon;

    [SerializeField]
    public Text           uiText_Num;
    [SerializeField]
    public Text           uiText_Name;
    [SerializeField]
    public Text           uiText_AutoProd;

    [SerializeField]
    public Button         uiBt_Buy;
    [SerializeField]
    public Text           uiText_Cost;

    [SerializeField]
    public Image          uiImg_Gage;
    [SerializeField]
    public Text           uiText_Timer;
        
    [SerializeField]
    public Image          uiBt_Icon_NotOpen;

    [SerializeField]
    public Image          uiImg_LvGage;

    [SerializeField]
    public Image          uiImg_TapAble;
    [SerializeField]
    public Text           uiText_TapAble;


    [SerializeField]
    public GameObject     objBuyEffects;

    public Sprite         gageNormalSprite;
    public Sprite         gageMaxSprite;

    /// <summary>
    /// Shared by every row: the first purchase while this is false, unless Init found explanation 4
    /// already seen, adds an extra openProd step and shows explanation 5 in OnBuy.
    /// </summary>
    public static bool isFirstBuy = false;

    public float tapAbleAnimTimer = 0.0f;
    public float tapAbleScalePhase = 0.0f;
    public float tapAbleScaleSpeed = 20.0f;

    private DataManager      DM;
    private SoundManager     SM;
    private ExplainManager   EM;

    private SpriteRenderer   bgSR;

    private string           key;
    public string[]          title;
    public string            explain;

    public double            costInit;
    public double            costUP;

    public double            prodInit;
    public double            prodUP;

    /// <summary>
    /// A value of 1 or more marks a locked row shown through NotOpen. A value of 0 or below is
    /// open, and a negative value picks a title variant. A stored 3 is replaced by table column 7
    /// in LoadData.
    /// </summary>
    public int               autoprodStatus;
    public int               autoprodNum;
    public double            autoprodSpeed;
    public double            autoprodTime;
    public double            autoprodTimer;
    /// <summary>
    /// autoprodTime scaled by the level-reward multiplier when DataManager has one for this key; it
    /// drives the timer text and the gauge.
    /// </summary>
    public double            autoprodRealTime;
    public double            autoprodAuto;
    public double            autoprodLvReward;
    public int               autoprodNextLvReward;
    public int               autoprodPrevLvReward;

    /// <summary>
    /// Output for one cycle: prodInit × speed × units × level reward.
    /// </summary>
    private double           prodPerCycle;
    private double           cost;

    private bool             isUpdate;

    /// <summary>
    /// Values seen in the previous LoadData. They start at -1, so the first pass computes the cost
    /// and writes every cached text.
    /// </summary>
    public int               oldAutoProdNum   = -1;
    public double            oldAutoProdSpeed = -1.0;
    public double            oldAutoProdAuto  = -1.0;

    private float            baseZ;

    private GameObject       obj;

    /// <summary>
    /// Per-row tap count; only this row's first tap shows explanation 2.
    /// </summary>
    private int cntTouch; 

    private bool isInited;

    /// <summary>
    /// Init runs once, on the first frame, before any load. Until DataManager sets isLoadedAll, the
    /// row is not refreshed.
    /// </summary>
    void Update(){
        if(!isInited){
            isInited = true;
            Init();
        }
        
        if(!isUpdate || key == string.Empty || !DM.isLoadedAll)
        {
            return;
        }
            
        LoadData();
    }

    /// <summary>
    /// Called with the zero-based list index; the increment makes index 0 load start_1 and make_1.
    /// The pressed and disabled states share the make sprite, and the locked icon copies the normal
    /// one.
    /// </summary>
    public void UpdateItem(int count){
        count++;
        uiBt_Icon.sprite = Resources.Load<Sprite>("Image/moreAttractions_icon/make_start/start_"+count);
        uiBt_Icon_NotOpen.sprite = uiBt_Icon.sprite;
        SpriteState ss = new SpriteState();
        ss.highlightedSprite = null;
        ss.pressedSprite = Resources.Load<Sprite>("Image/moreAttractions_icon/make_now/make_"+count);
        ss.disabledSprite = Resources.Load<Sprite>("Image/moreAttractions_icon/make_now/make_"+count);
        btBt_Icon.spriteState = ss;
        isUpdate = true;
    }

    public void OnTouch()
    {
        if(key == string.Empty)
        {
            return;
        }

        // prodPerCycle is computed in LoadData and is 0 while the row owns no units.
        DM.TouchAddProd(prodPerCycle, key);
        // Flags the touch achievement only while it is still 0; other values are left alone.
        if(DM.achievement.ContainsKey(DM.TouchprodName) && DM.achievement[DM.TouchprodName] == 0){
            DM.achievement[DM.TouchprodName] = 1;
        }

        // The counter is static, so taps on all rows add up toward one limit. With the default of
        // 10, the tenth tap shows the ad and resets the count to 0.
        tap_interstitial_cnt++;
        
        int tap_interstitial_cnt_limit = 10;
        // TryParse always writes the out value, so a missing or non-numeric bind puts the 10 back.
        if(!int.TryParse(Server.GetBind("tap_interstitial_cnt",0),out tap_interstitial_cnt_limit)){
            tap_interstitial_cnt_limit = 10;
        }
        
        if(tap_interstitial_cnt >= tap_interstitial_cnt_limit)
        {
            tap_interstitial_cnt = 0;
            AdManager.ins.ShowInterstitial("tap_inter", null, null);
        }

        cntTouch++;
        if(cntTouch == 1){
            ExplainManager.Instance.Explain(2);   
        }

        SoundManager.Instance.PlaySE(0);
    }

    public void OnBuy()
    {
        // Unaffordable rows ignore the press even when the button is interactable, which happens
        // for AutoProd0 before explanation 5.
        if(!isUpdate || key == string.Empty || DM.Prod < cost)
        {
            return;
        }

        // Rows other than AutoProd0 stay unbuyable until explanation 18 is done; after that, a
        // purchase shows explanation 10 if it has not been seen yet.
        if(key != "AutoProd0" && !EM.isExplained[18]){
            return;
        }
        if(key != "AutoProd0" && !EM.isExplained[10]){
            EM.Explain(10);
        }

        // The first purchase of this key flips its achievement from 0 to 1 and reports a review
        // checkpoint.
        if(DM.achievement.ContainsKey(key) && DM.achievement[key] == 0){
            DM.achievement[key] = 1;
            ReviewManager.instance.CheckPoint_Key(key);
        }
        DM.SetSubProd(cost);
        autoprodNum++;

        // careward_key is read as "key|count". state defaults to 1 without a second field and
        // becomes 0 if that field fails to parse. For "AutoProd3|5", tracking ends when AutoProd3
        // reaches 5 units, and only if is_careward_cpi is "1".
        if(Server.GetBind("careward_key",0) != string.Empty){
            string[] terms = Server.GetBind("careward_key",0).Split('|');
            int state = 1;
            if(terms.Length >= 2){
                int.TryParse(terms[1],out state);
            }
            if(Server.GetBind("is_careward_cpi",0) == "1"){
                Debug.Log(Server.GetBind("careward_key",0) + "=" +key+ "|" +autoprodNum);
                if(AppAnalyticsManager.instance != null && key == terms[0]){
                    AppAnalyticsManager.instance.game_progress = terms[0] + "|" + autoprodNum;
                }
                if(key == terms[0] && autoprodNum == state){
                    IDManager.instance.EndTracking(1, key, () =>
                    {
                        AD_IGAWorks.instance.FirstTimeExperience("NotifyPid");
                    });
                }
            }
        }

        // Buying a locked row opens it: status drops to 0, and its speed, a zeroed timer and its
        // cycle time go into DataManager before SaveData runs.
        if(autoprodStatus >= 1)
        {
            autoprodStatus = 0;
            DM.autoprodSpeed[key] = autoprodSpeed;
            DM.autoprodTimer[key] = 0.0f;
            DM.autoprodTime[key] = autoprodTime;

            StatusObject.Instance.openProd += 1;
        }

        AdManager.ins.ShowAutoProdInter(autoprodNum); 

        // SaveData runs first, so DataManager already holds the new unit count when CheckLvReward
        // is called.
        SaveData();
        DM.CheckLvReward(key);
        isUpdate      = true;

        SM.PlaySE(1); 
        
        // Runs at most once while the static flag is false, for whichever row is bought. It adds a
        // second openProd step on top of any unlock above.
        if(!isFirstBuy){
            
            StatusObject.Instance.openProd += 1;
            isFirstBuy = true;
            Debug.Log("isFirstBuy");
            EM.Explain(5);
        }  

        objBuyEffects.SetActive(true);
    }

    /// <summary>
    /// A name that is not a number parses as 0 and yields AutoProd0. A negative number leaves the
    /// key empty, which turns off loading, touching, buying and saving for this row.
    /// </summary>
    void Init(){
        int index = 0;
        int.TryParse(gameObject.name, out index);

        if(index < 0)
        {
            key = string.Empty;
        }
        else
        {
            key = "AutoProd" + index;
        }

        DM = DataManager.Instance;
        SM = SoundManager.Instance;
        EM = ExplainManager.Instance;

        if(EM.isExplained[4])
            isFirstBuy = true;

        isUpdate = true;
    }

    /// <summary>
    /// Copies the row's fields into DataManager's per-key dictionaries, which LoadData reads back
    /// on the next frame.
    /// </summary>
    void SaveData()
    {
        if(key == string.Empty)
        {
            return;
        }

        DM.autoprodStatus[key]   = autoprodStatus;
        DM.autoprodNum[key] = autoprodNum;
        DM.autoprodSpeed[key] = autoprodSpeed;
        
        DM.AutoProdTimer[key] = autoprodTimer;
        DM.AutoProdTime [key] = autoprodTime;

        DM.AutoProdAuto[key] = autoprodAuto;
        DM.AutoProdLvReward [key] = autoprodLvReward;
        DM.AutoProdNextLvReward [key] = autoprodNextLvReward;
        DM.AutoProdPrevLvReward [key] = autoprodPrevLvReward;
    }

    /// <summary>
    /// Sentinel values in DataManager fall back to the table row: status 3 to column 7, speed 1 to
    /// column 5 and time 0 to column 11. The previous and next level thresholds keep their last
    /// values when DataManager lacks the key.
    /// </summary>
    void LoadData () {
        autoprodStatus   = DM.autoprodStatus [key] == 3  ? int.Parse(DM.TableProdAt(key)[7])  : DM.autoprodStatus [key]; 
        autoprodNum   = DM.autoprodNum[key]; 
        autoprodSpeed = DM.autoprodSpeed[key] == 1  ? double.Parse(DM.TableProdAt(key)[5])  : DM.autoprodSpeed[key];
        autoprodTimer = DM.autoprodTimer[key];
        autoprodTime  = DM.autoprodTime[key]  == 0  ? double.Parse(DM.TableProdAt(key)[11]) : DM.autoprodTime[key];

        if(DM.autoprodTimeLvReward.ContainsKey(key)){
            autoprodRealTime = autoprodTime * DM.autoprodTimeLvReward[key];
        } else {
            autoprodRealTime = autoprodTime;
        }

        autoprodAuto = DM.autoprodAuto[key];
        autoprodLvReward = DM.autoprodLvReward[key];
        if(DM.autoprodPrevLvReward.ContainsKey(key))
            autoprodPrevLvReward = DM.autoprodPrevLvReward[key];
        if(DM.autoprodNextLvReward.ContainsKey(key))
            autoprodNextLvReward = DM.autoprodNextLvReward[key];

        title    = DM.TableProdAt(key)[1].Split('|');

        costInit = double.Parse(DM.TableProdAt(key)[3]);
        costUP   = double.Parse(DM.TableProdAt(key)[4]);
        prodInit = double.Parse(DM.TableProdAt(key)[6]);
        prodUP   = autoprodSpeed;

        // Cost grows geometrically and is recomputed only when the unit count changes. For
        // example, costInit 100, costUP 1.15 and 2 units give 100 × 1.15² = 132.25.
        if(autoprodNum != oldAutoProdNum){
            cost = autoprodNum == 0 ? costInit : (costInit * System.Math.Pow(costUP,autoprodNum));
        }

        
        
        if(autoprodStatus >= 1)
        {     
           //NotOpenに表示されていないと、コストが表示されなくなったので条件を追加 
            if(autoprodNum != oldAutoProdNum){
                Root.gameObject.SetActive(false);
                uiBt_Icon.gameObject.SetActive(false);
                NotOpen.SetActive(true);
                this.uiText_NotOpenCost.text = "-" + Math.FormatFourLength(cost);
            }
            // Affordability is checked every frame, since Prod can change while the unit count
            // stays the same.
            if(DM.Prod >= cost)
            {
                btBt_NotOpen.interactable = true;
            }
            else
            {
                btBt_NotOpen.interactable = false;
            }
            
        }
        else
        {
            Root.gameObject.SetActive(true);
            uiBt_Icon.gameObject.SetActive(true);
            NotOpen.SetActive(false);

            if(oldAutoProdNum != autoprodNum){
                this.uiText_Num.text = string.Format(DM.tableSomething["autoprod_num_text"][1],autoprodNum);
            }

            // The title index is the negated stored status. Status -2 picks title[2] when at least
            // three titles exist and title[0] otherwise; status 0 gives title[0].
            this.uiText_Name.text = string.Format(
            DM.tableSomething["autoprod_name_text"][1],
                title.Length >= (-1 * DM.autoprodStatus[key]) + 1 && (-1 * DM.autoprodStatus[key])+ 1 > 0 ? title[(-1 * DM.autoprodStatus[key])] : title[0],DM.autoprodEvo[key] );

            // Recomputed only when the speed or the unit count changes. For example, prodInit 2,
            // speed 1.5, 4 units and reward 1 give 12 per cycle.
            if(oldAutoProdSpeed != autoprodSpeed || oldAutoProdNum != autoprodNum){
                prodPerCycle = prodInit * prodUP * autoprodNum * autoprodLvReward;
            }

            // Shows progress between the previous and next level thresholds. For example, prev 10,
            // next 25 and 16 units give 6/15 = 0.4; with no gap between them the gauge is full.
            if(autoprodNextLvReward - autoprodPrevLvReward > 0){
                uiImg_LvGage.fillAmount = Mathf.Clamp01((float)(autoprodNum - autoprodPrevLvReward)/(float)(autoprodNextLvReward - autoprodPrevLvReward));
            } else {
                uiImg_LvGage.fillAmount = 1;
            }

            if(autoprodNum != oldAutoProdNum){
                this.uiText_Cost.text = "-" + Math.FormatFourLength(cost);
            }

            // Before explanation 5, only AutoProd0 can be pressed, whatever Prod is. After it,
            // every open row is enabled exactly when it is affordable.
            if(EM.isExplained[5])
            {
                if(DM.Prod >= cost)
                {
                    uiBt_Buy.interactable = true;
                }
                else
                {
                    uiBt_Buy.interactable = false;
                }
            }
            else if(key == "AutoProd0")
            {
                uiBt_Buy.interactable = true;
            }
            else
            {
                uiBt_Buy.interactable = false;
            }
            
            // Auto rows show yellow text, and a real cycle under 0.5 s switches to the full-speed
            // string.
            if(oldAutoProdAuto != autoprodAuto || oldAutoProdSpeed != autoprodSpeed || oldAutoProdNum != autoprodNum){
                if(autoprodAuto >= 1){
                    uiText_AutoProd.color = Color.yellow;
                    if(autoprodRealTime < 0.5){
                        uiText_AutoProd.text = string.Format(App.GetLang("prodspeed_fullspeed_auto_text"),Math.FormatFourLength(prodPerCycle),autoprodRealTime);
                    } else {
                        uiText_AutoProd.text = string.Format(App.GetLang("prodspeed_auto_text"),Math.FormatFourLength(prodPerCycle),autoprodRealTime);
                    }
                    
                } else {
                    uiText_AutoProd.text = string.Format(App.GetLang("prodspeed_text"),Math.FormatFourLength(prodPerCycle),autoprodRealTime);
                    uiText_AutoProd.color = Color.white;
                }
            }

            // A positive timer means a cycle is running, so the icon cannot be tapped until it
            // ends.
            if(DM.autoprodTimer[key] > 0) {
                
                uiImg_TapAble.enabled = false;
                uiText_TapAble.enabled = false;

                if(DM.autoprodTime[key] == 0){
                    uiImg_Gage.fillAmount = 0.0f;
                    this.uiText_Timer.text = DM.FormalizeTimer(DM.autoprodTimer[key],"00:00:00");
                } else if (autoprodAuto != 0 && autoprodRealTime < 0.5){
                    uiImg_Gage.fillAmount = 1.0f;
                    fullGageAnimTimer += Time.deltaTime;
                    if(fullGageAnimTimer > 1.0f)
                    {
                        fullGageAnimTimer = 0.0f;
                    }
                    this.uiText_Timer.text = string.Format(App.GetLang("highspeed_text"),DM.autoprodTimer[key]);
                    uiImg_Gage.sprite = gageMaxSprite;
                    uiImg_Gage.color = Color.HSVToRGB(fullGageAnimTimer,0.5f,1.0f);
                } else {
                    this.uiText_Timer.text = DM.FormalizeTimer(DM.autoprodTimer[key],"00:00:00");
                    // Fill is 1 − timer / real time, so a 10 s cycle with timer 4 shows 0.6.
                    uiImg_Gage.fillAmount = Mathf.Clamp01((float)(1.0 - (DM.autoprodTimer[key]/autoprodRealTime)));
                    uiImg_Gage.color = Color.white;
                    uiImg_Gage.sprite = gageNormalSprite;
                }
                
                btBt_Icon.interactable       = false;
            }
            else
            {
                // Idle rows show the full real cycle time and an empty, plain gauge.
                this.uiText_Timer.text = DM.FormalizeTimer(autoprodRealTime,"00:00:00");
                
                uiImg_Gage.fillAmount  = 0.0f;
                uiImg_Gage.sprite = gageNormalSprite;
                uiImg_Gage.color = Color.white;

                // Only an idle row without auto can be tapped. The tap hint fades in over 0.5 s
                // and then restarts, and its scale swings 0.9–1.1 at tapAbleScaleSpeed radians per second.
                if(autoprodAuto == 0){
                    btBt_Icon.interactable       = true;
                    uiImg_TapAble.enabled = true;
                    uiText_TapAble.enabled = true;

                    tapAbleAnimTimer += Time.deltaTime;
                    tapAbleScalePhase += tapAbleScaleSpeed * Time.deltaTime;
                    if(tapAbleAnimTimer > 0.5f)
                    {
                        tapAbleAnimTimer = 0;
                    }
                    uiImg_TapAble.color = new Color(1,1,0, tapAbleAnimTimer);
                    
                    float s = 0.1f*Mathf.Cos(tapAbleScalePhase)+1;
                    this.uiText_TapAble.transform.localScale = new Vector3(s,s,1);
                } else {
                    btBt_Icon.interactable       = false;
                    uiImg_TapAble.enabled = false;
                    uiText_TapAble.enabled = false;
                }
                
            }   
        }

        
        // Stored after both branches, so the next frame compares against this frame's values.
        oldAutoProdNum = autoprodNum;
        oldAutoProdSpeed = autoprodSpeed;
        oldAutoProdAuto = autoprodAuto;
    
    }

    static int tap_interstitial_cnt = 0;
    static int autoprod_interstitial_cnt = 0;

    
    /// <summary>
    /// Hue of the full-speed gauge, looping from 0 to 1 every second.
    /// </summary>
    public float fullGageAnimTimer = 0;
}
