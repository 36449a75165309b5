/*
 * Builds the shop's item buttons from DataManager's item table, moves each item's purchase status
 * forward from game progress, and opens purchase popups. Start snapshots the table keys. Each
 * Update then creates up to eight buttons through DispItemButtons until every key is consumed and
 * inited is set; from then on UpdateItemButtons rewrites itemStatus and the button icons every
 * frame. A button click reaches Action_ItemPopup, which picks a caption and a buy callback.
 * DidBuy_TuneUp or DidBuy_Manager then charge the cost, record the purchase and destroy the popup
 * held in objItemPopup, and flags in ExplainManager.isExplained gate several of these paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using VelriNex;


public class PurchaseView : MonoBehaviour {
    /// <summary>
    /// Values stored in DataManager.itemStatus and in column 2 of an item's table row. The code
    /// also uses a fifth value, 4, which has no name here; it is drawn closed like HIDING and
    /// tinted black.
    /// </summary>
    public enum TABLE_ITEMSTATUS
    {
        BOUGHT = 0,
        BUYABLE = 1,
        LOCKING = 2,
        HIDING = 3
    }
    /// <summary>
    /// Compared against column 1 of an item row. Types without a case in a switch, such as WEAPON,
    /// change no status in UpdateItemButtons and get no buy callback in Action_ItemPopup.
    /// </summary>
    public enum TABLE_ITEMTYPE
    {
        TOUCH_UP = 1,
        WEAPON = 2,
        TUNE_UP = 3,
        STORY = 6,
        MANAGER = 7
    }

    public Transform objParentManager;
    public Transform objParentTuneUp;
    public GameObject objOriginManager;
    public GameObject objOriginTuneUp;
    public RectTransform objVGroupShop;
    /// <summary>
    /// Buttons created so far, keyed by item key. Each key is added once because createItemCnt only
    /// moves forward, and Dictionary.Add would throw on a repeat.
    /// </summary>
    public Dictionary<string, GameObject> objItems = new Dictionary<string, GameObject>();
    /// <summary>
    /// Snapshot of tableItem's keys taken in Start. Buttons are created in this array's order,
    /// which is the dictionary's enumeration order.
    /// </summary>
    public string[] tableItemKeys;
    /// <summary>
    /// Index into tableItemKeys of the next key to process; reaching tableItem.Count ends creation.
    /// </summary>
    public int createItemCnt;
    /// <summary>
    /// Set once every key has been processed. Until then Update skips the status pass, so statuses
    /// do not advance while buttons are still being built.
    /// </summary>
    public bool inited;

    public ScrollRect uiScrollRect;
    public GameObject objBt_Free;
    public GameObject objBt_IAB;
    public GameObject objBt_Review;
    public GameObject objBt_Share;

    public Text uiText_Boost;
    public GameObject objExplain;

    public Text uiText_HeaderCoin;
    public Text uiText_HeaderBoost;
    public Text uiText_HeaderNavi;
    public Text uiText_HeaderManager;
    public Text uiText_HeaderItem;

    /// <summary>
    /// The most recent popup created by Action_ItemPopup; both DidBuy methods destroy whichever
    /// popup this holds.
    /// </summary>
    private GameObject objItemPopup;
    /// <summary>
    /// Pivot for loaded sprites; the Vector2 converts to a Vector3 with z of 0, which is the
    /// sprite's centre.
    /// </summary>
    private Vector3 centerVec = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Resource folder prefix; each icon path is this plus the item key plus ".png".
    /// </summary>
    private string tuneUPPath = "PurchaseScene/TuneUpItem/TuneUpItem/";

    void Start(){
        tableItemKeys = new string[DataManager.Instance.tableItem.Keys.Count];
        DataManager.Instance.tableItem.Keys.CopyTo(tableItemKeys, 0);
        createItemCnt = 0;

        // The explain panel and the half-way scroll appear only while isExplained[15] is set and
        // isExplained[16] is not, the same window in which Action_ItemPopup accepts only
        // AutoProd0Manager.
        if(ExplainManager.Instance.isExplained[15] && !ExplainManager.Instance.isExplained[16]){
            uiScrollRect.verticalNormalizedPosition = 0.5f;
            objExplain.SetActive(true);
        } else {
            objExplain.SetActive(false);
        }

        // Free, IAB and Review start hidden and are switched on by Update when their server flags
        // read "1"; no shown code hides them again. Share is always shown.
        objBt_Free.SetActive(false);
        Text label = objBt_Free.FindDeep("Text", false).GetComponent<Text>();
        label.text = DataManager.Instance.tableSomething["FreePopup"][1];

        objBt_IAB.SetActive(false);
        label = objBt_IAB.FindDeep("Text", false).GetComponent<Text>();
        label.text = DataManager.Instance.tableSomething["IABPopup"][1];

        objBt_Review.SetActive(false);
        label = objBt_Review.FindDeep("Text", false).GetComponent<Text>();
        label.text = DataManager.Instance.tableSomething["ReviewPopup"][1];

        objBt_Share.SetActive(true);
        label = objBt_Share.FindDeep("Text", false).GetComponent<Text>();
        label.text = DataManager.Instance.tableSomething["SharePopup"][1];

        uiText_HeaderCoin.text = DataManager.Instance.tableSomething["ShopLineLabel"][1];
        uiText_HeaderBoost.text = DataManager.Instance.tableSomething["ShopLineLabel"][2];
        uiText_HeaderNavi.text = DataManager.Instance.tableSomething["ShopLineLabel"][3];
        // Columns 5 and 4 cross over: the manager header takes column 5 and the item header column
        // 4.
        uiText_HeaderManager.text = DataManager.Instance.tableSomething["ShopLineLabel"][5];
        uiText_HeaderItem.text = DataManager.Instance.tableSomething["ShopLineLabel"][4];
    }
    void Update(){
        // Server binds are polled every frame, so a flag that arrives after the screen opens still
        // reveals its button.
        if(Server.GetBind("admode_wall", 0) == "1"){
            objBt_Free.SetActive(true);
        }
        if(Server.GetBind("admode_iab", 0) == "1"){
            objBt_IAB.SetActive(true);
        }
        if(Server.GetBind("is_review_popup_disp", 0) == "1"){
            objBt_Review.SetActive(true);
        }

        // While boost is positive, the label shows the remaining time formatted by FormalizeTimer;
        // at zero or below it is cleared.
        if(DataManager.Instance.boost > 0){
            uiText_Boost.text = string.Format("ブースト中!\n残り時間:{0}!!", DataManager.Instance.FormalizeTimer(DataManager.Instance.boost, string.Empty));
        } else {
            uiText_Boost.text = string.Empty;
        }

        // Button creation runs each frame until inited is set, and the status pass then starts in
        // that same frame.
        DispItemButtons();
        if(!inited) return;
        UpdateItemButtons();
    }
    /// <summary>
    /// Moves each item through HIDING, LOCKING, BUYABLE and BOUGHT, then redraws its icons.
    /// statusMode is read once before the switch, so a status written in a case is seen only on the
    /// next frame. For example, a TOUCH_UP item moved from HIDING to LOCKING cannot also become
    /// BUYABLE in the same pass, and for that frame the icons below still reflect the old status.
    /// </summary>
    private void UpdateItemButtons(){
        foreach (KeyValuePair<string, GameObject> o in objItems)
        {
            string[] currentTable = DataManager.Instance.TableItemAt(o.Key);
            // A value of -1 in itemStatus means there is no runtime status yet, so the table
            // default in column 2 is used. If column 2 does not parse, TryParse leaves 0, which is
            // BOUGHT.
            int statusMode = DataManager.Instance.itemStatus[o.Key];
            if(statusMode == -1)
                int.TryParse(currentTable[2], out statusMode);

            // 条件を満たしたらアイテムを解放したり、購入ポップアップを開放する
            string parentItemKey = currentTable[8];
            // Column 8 names a prerequisite item. parentItemStatus is the parent's table default
            // from column 2, not its runtime status, and stays 0 when the key is not in tableItem.
            // The checks below treat 0 as satisfied and short-circuit, so itemStatus is then not
            // read for the parent key.
            string[] parentItemTable = new string[1];
            int parentItemStatus = 0;
            if(DataManager.Instance.tableItem.ContainsKey(parentItemKey)){
                parentItemTable = DataManager.Instance.TableItemAt(parentItemKey);
                int.TryParse(parentItemTable[2], out parentItemStatus);
            }

            // Column 1 holds the item type; int.Parse throws if it is not a number, unlike the
            // TryParse calls elsewhere.
            switch (int.Parse(currentTable[1]))
            {
                case (int)TABLE_ITEMTYPE.TOUCH_UP:
                    // A hidden touch-up with a prerequisite becomes LOCKING once the prerequisite
                    // check passes; one with an empty column 8 stays hidden in this branch.
                    if (statusMode == (int)TABLE_ITEMSTATUS.HIDING && currentTable[8] != string.Empty)
                    {
                        // タップアップのボタンに連鎖して、武器UPも表示条件を満たす
                        if(parentItemStatus == 0 || DataManager.Instance.itemStatus[parentItemKey] == (int)TABLE_ITEMSTATUS.BOUGHT)
                            DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.LOCKING;
                    }

                    // 購入期限のタップアップが表示条件を満たしている
                    if (statusMode == (int)TABLE_ITEMSTATUS.LOCKING && DataManager.Instance.touch >= double.Parse(currentTable[7]))
                    {
                        // Column 7 is the touch threshold. For example, with "100", a locked item
                        // becomes buyable once touch reaches 100.
                        DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BUYABLE;
                    }

                    break;
                case (int)TABLE_ITEMTYPE.TUNE_UP:
                    // The last three characters of a tune-up key are cut off to get the stage key
                    // used in autoprodNum; a 12-character key gives its first 9 characters. A
                    // stage key not present leaves the count at 0.
                    string currentManagerKey = o.Key.Substring(0, o.Key.Length - 3);
                    int currentManagerNum = 0;
                    int neededManagerNum = 0;

                    if(DataManager.Instance.autoprodNum.ContainsKey(currentManagerKey)){
                        currentManagerNum = DataManager.Instance.autoprodNum[currentManagerKey];
                    }

                    // Keys without "UP" follow the stage count directly on every frame: BOUGHT
                    // when the count is above zero, otherwise 4.
                    if(o.Key.IndexOf("UP") == -1) {
                        // ステージ解放Itemボタンは、Managerの在庫が1つ以上あればロック解除
                        if(currentManagerNum > 0){
                            DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BOUGHT;
                        } else {
                            DataManager.Instance.itemStatus[o.Key] = 4;
                        }

                    } else {

                        // Column 7 is the stage count required; an unparsable value becomes 0,
                        // which any count meets.
                        int.TryParse(currentTable[7], out neededManagerNum);

                        // 表示条件を解除できない場合は、アイテムUPボタンを購入できない
                        if(statusMode != (int)TABLE_ITEMSTATUS.BOUGHT){
                            // Managerが一定数を超えた
                            // 条件アイテムを購入済み
                            if(currentManagerNum >= neededManagerNum){
                                // With enough stage items, the item becomes BUYABLE when column 8
                                // is empty or the prerequisite check passes. This can also apply
                                // to HIDING and 4 items.
                                if (currentTable[8] != string.Empty){
                                    if(parentItemStatus == 0 || DataManager.Instance.itemStatus[parentItemKey] == (int)TABLE_ITEMSTATUS.BOUGHT)
                                        DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BUYABLE;
                                } else
                                    DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BUYABLE;
                            }

                            // Later writes in this block overwrite earlier ones. With a count
                            // above zero, HIDING ends as LOCKING and 4 ends as BOUGHT even if the
                            // BUYABLE branch ran first, and a LOCKING item becomes BUYABLE on the
                            // next frame.
                            if(statusMode == (int)TABLE_ITEMSTATUS.HIDING && currentManagerNum > 0)
                                DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.LOCKING;

                            // Indexes autoprodNum with the stage key, as above.
                            if(statusMode == 4 && DataManager.Instance.autoprodNum[currentManagerKey] > 0)
                                DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BOUGHT;
                                
                        }
                    }

                    break;
                // Story items have no automatic status changes.
                case (int)TABLE_ITEMTYPE.STORY:
                    break;
                case (int)TABLE_ITEMTYPE.MANAGER:
                    // The stage key is the key with "Manager" removed, so "AutoProd0Manager" gives
                    // "AutoProd0". Unlike the tune-up branch, no ContainsKey check comes before
                    // the autoprodNum reads below.
                    string currentAutoProdKey = o.Key.Replace("Manager", string.Empty);

                    // 条件アイテムを購入済み
                    if(statusMode == (int)TABLE_ITEMSTATUS.LOCKING && currentTable[8] != string.Empty){
                        // A locked manager with a prerequisite becomes BUYABLE once the check
                        // passes; one with an empty column 8 stays locked here.
                        if(parentItemStatus == 0 || DataManager.Instance.itemStatus[parentItemKey] == (int)TABLE_ITEMSTATUS.BOUGHT)
                            DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BUYABLE;
                    }
                                
                    // 対象のAutoProdを所持
                    if(statusMode == (int)TABLE_ITEMSTATUS.HIDING && DataManager.Instance.autoprodNum[currentAutoProdKey] > 0)
                        DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.LOCKING;
                    
                    // Status 4 becomes BOUGHT once the stage has any items.
                    if(statusMode == 4 && DataManager.Instance.autoprodNum[currentAutoProdKey] > 0)
                        DataManager.Instance.itemStatus[o.Key] = (int)TABLE_ITEMSTATUS.BOUGHT;

                    break;
            }

            // アイテムボタンを表示する
            GameObject imgIcon = o.Value.FindDeep("Img_Icon", true);
            GameObject lockIcon = o.Value.FindDeep("Img_Lock", true);
            GameObject closeIcon = o.Value.FindDeep("Img_Close", true);
            // LOCKING shows the icon with the lock overlay, HIDING and 4 show only the closed
            // cover, and BOUGHT, BUYABLE and any other value show the plain icon.
            if (statusMode == (int)TABLE_ITEMSTATUS.LOCKING){
                imgIcon.SetActive(true);
                lockIcon.SetActive (true);
                closeIcon.SetActive(false);
            } else if (statusMode == (int)TABLE_ITEMSTATUS.HIDING || statusMode == 4){
                imgIcon.SetActive(false);
                lockIcon.SetActive (false);
                closeIcon.SetActive(true);
            } else {
                imgIcon.SetActive (true);
                lockIcon.SetActive (false);
                closeIcon.SetActive(false);
            }

            Image iconImage = imgIcon.GetComponent <Image>();
            // Statuses 1 to 4 tint the icon black; BOUGHT and out-of-range values keep it white.
            if(statusMode >= 1 && statusMode <= 4)
                iconImage.color = Color.black;
            else
                iconImage.color = Color.white;
        }
    }

    /// <summary>
    /// Creates at most eight buttons per call, so instantiation is spread over frames, and sets
    /// inited once the end of the key array is reached. The keys touchProd0 and navi get no button.
    /// Skipping one of them uses return, which ends that frame's batch early, and creation resumes
    /// on the next call.
    /// </summary>
    private void DispItemButtons(){
        for(int i=0;i<8;i++){
            // 表示条件を満たしたアイテムをボタンにして表示する
            if(createItemCnt == DataManager.Instance.tableItem.Count){
                inited = true;
                return;
            }

            string currentKey = tableItemKeys[createItemCnt];
            int currentItemType = 0;

            // 学習サポートが必要なアイテムは除く
            if(currentKey == "touchProd0" || currentKey == "navi"){
                createItemCnt++;
                return;
            }

            // Keys containing "Manager" use the manager template and parent; every other key,
            // including story and touch-up items, uses the tune-up template.
            if(currentKey.IndexOf("Manager") >= 0)
                currentItemType = 1;

            int statusMode = DataManager.Instance.itemStatus[currentKey];
            if(statusMode == -1)
                int.TryParse(DataManager.Instance.TableItemAt(currentKey)[2], out statusMode);

            GameObject newItemButton;
            if (currentItemType == 0){
                newItemButton = Instantiate(objOriginTuneUp);
                newItemButton.transform.SetParent(objParentTuneUp);
            } else {
                newItemButton = Instantiate(objOriginManager);
                newItemButton.transform.SetParent(objParentManager);
            }
            // SetParent keeps world scale by default, so local scale is reset to 1 to drop any
            // compensation for the parent's scale.
            newItemButton.transform.localScale = new Vector3(1f, 1f, 1f);
            newItemButton.SetActive(true);
            newItemButton.name = currentKey;
            objItems.Add(currentKey, newItemButton);

            GameObject imgIcon = newItemButton.FindDeep("Img_Icon", true);
            Image iconImage = imgIcon.GetComponent <Image>();
            // Icons are loaded only here at creation; UpdateItemButtons only toggles and tints
            // them.
            iconImage.sprite = Util.GetSprite(tuneUPPath + currentKey + ".png", centerVec);
            createItemCnt++;
        }
    }

    /// <summary>
    /// Ignored until isExplained[18] is set and while a NaviPopup exists; unknown button names do
    /// nothing.
    /// </summary>
    public void Action_Control(string buttonInfo){
        if(!ExplainManager.Instance.isExplained[18])
            return;

        // GameObject.Find returns only an active object with exactly this name.
        GameObject naviPopup = GameObject.Find("NaviPopup");
        if(naviPopup != null)
            return;

        var buttonName = ButtonUtility.GetObjName(buttonInfo);
        Debug.Log(buttonName);

        switch (buttonName)
        {
            case "Bt_Free":
                OpenFree();
                break;
            case "Bt_IAB":
                OpenIAB();
                break;
            case "Bt_Review":
                OpenReview();
                break;
            case "Bt_Share":
                OpenShare();
                break;
            case "Bt_Boost":
                OpenBoost();
                break;
            case "Bt_Navi":
                OpenNavi();
                break;
        }
    }

    /// <summary>
    /// Opens the detail popup for an item button. It requires that no NaviPopup exists and that
    /// isExplained[15] is set; hidden items and status 4 never open.
    /// </summary>
    public void Action_ItemPopup(string buttonInfo)
    {
        GameObject naviPopup = GameObject.Find("NaviPopup");
        if(naviPopup != null)
            return;

        // aaaButtonのaaa部分を取得する
        var buttonName = ButtonUtility.GetObjName(buttonInfo);

        if(!ExplainManager.Instance.isExplained[15])
            return;

        // While isExplained[16] is still unset, only the item named AutoProd0Manager opens.
        if(ExplainManager.Instance.isExplained[15] && !ExplainManager.Instance.isExplained[16] && buttonName != "AutoProd0Manager")
            return;

        string[] currentTable = DataManager.Instance.TableItemAt(buttonName);
        int statusMode = DataManager.Instance.itemStatus[buttonName];
        if(statusMode == -1)
            int.TryParse(currentTable[2], out statusMode);
        if(statusMode == (int)TABLE_ITEMSTATUS.HIDING || statusMode == 4){
            return;
        }

        // The tint uses the status from before the empty-description fallback below, so an item
        // shown as bought through that fallback keeps its original tint.
        Color selColor;
        if(statusMode >= 1 && statusMode <= 4){
            selColor = Color.black;
        } else
            selColor = Color.white;

        objItemPopup = Instantiate(Resources.Load("Prefab/ItemPopup")) as GameObject;
        objItemPopup.name = "ItemPopup";
        ItemPopup itemPopup = objItemPopup.GetComponent <ItemPopup>();

        // A LOCKING item keeps "?????" as its description, and any other status uses column 5.
        // Column 6 is the default caption and column 3 the cost.
        string description = "?????";
        string purchaseCaption = currentTable[6];
        double needProd = double.Parse(currentTable[3]);
        if(statusMode != (int)TABLE_ITEMSTATUS.LOCKING){
            // まだ何も購入できない場合は売じゃないUpを表示しない
            description = currentTable[5];
        }

        // An empty column 5 switches to the production table: its column 1 becomes the
        // description, its column 3 the cost, and the item is shown as already bought. A LOCKING
        // item never gets here because "?????" is not empty.
        if(description == string.Empty){
            description = DataManager.Instance.TableProdAt(buttonName)[1];
            needProd = double.Parse(DataManager.Instance.TableProdAt(buttonName)[3]);
            statusMode = (int)TABLE_ITEMSTATUS.BOUGHT;
        }

        System.Action<string> iP_DidBuy = null;
        // Bought items show only the ItemPurchased text with the cost formatted by
        // Math.FormatFourLength, and get no buy callback.
        if(statusMode == (int)TABLE_ITEMSTATUS.BOUGHT){
            purchaseCaption = string.Format(DataManager.Instance.tableSomething["ItemPurchased"][1],
                Math.FormatFourLength(needProd)
            );

        } else {

            // Types other than these two keep column 6 as their caption and get no callback.
            switch (int.Parse(currentTable[1]))
            {
            case (int)TABLE_ITEMTYPE.TUNE_UP:
                // A locked tune-up shows the cost and column 9 joined to column 7, the stage count
                // that UpdateItemButtons requires.
                if (statusMode == (int)TABLE_ITEMSTATUS.LOCKING){
                    purchaseCaption = string.Format(DataManager.Instance.tableSomething["ItemUnlockAutoProdText"][1],
                        Math.FormatFourLength(needProd),
                        currentTable[9] + currentTable[7]
                    );
                } else {
                    purchaseCaption = string.Format(DataManager.Instance.tableSomething["ItemOpenText"][1],
                        Math.FormatFourLength(needProd),
                        currentTable[6]
                    );
                    // Only a tune-up that is not locked gets DidBuy_TuneUp.
                    iP_DidBuy = DidBuy_TuneUp;
                }
                break;

            case (int)TABLE_ITEMTYPE.MANAGER:
                // Because of the gate above, only AutoProd0Manager can reach this while
                // isExplained[16] is unset; it then calls Explain(16).
                if(ExplainManager.Instance.isExplained[15] && !ExplainManager.Instance.isExplained[16]){
                    Debug.Log("Managerを初めて購入した");
                    ExplainManager.Instance.Explain(16);
                }

                purchaseCaption = string.Format(DataManager.Instance.tableSomething["ItemOpenText"][1],
                    Math.FormatFourLength(needProd),
                    currentTable[6]
                );
                // A locked manager opens without a buy callback, as a locked tune-up does.
                if (statusMode != (int)TABLE_ITEMSTATUS.LOCKING){
                    iP_DidBuy = DidBuy_Manager;
                }
                break;
            }
        }
        // iP_DidBuy is still null for bought items, locked tune-ups and managers, and types
        // without a case.
        itemPopup.Action_UpdatePopup(
            description,
            purchaseCaption,
            tuneUPPath + buttonName + ".png",
            selColor,
            buttonName,
            needProd,
            iP_DidBuy
        );
    }

    /// <summary>
    /// Buys a tune-up. If Prod is below the cost, it returns and the popup stays open. Otherwise it
    /// passes the cost to SetSubProd, marks the item BOUGHT with a count of 1, decrements the
    /// stage's autoprodStatus and multiplies its autoprodSpeed by column 4; a speed of 2 with "0.5"
    /// gives 1. The cost is re-read from column 3, so it can differ from what the popup showed when
    /// the production-table fallback applied.
    /// </summary>
    public void DidBuy_TuneUp(string key){
        Debug.Log(key);
        string[] currentTable = DataManager.Instance.TableItemAt(key);
        string relationStageKey = key.Substring(0, key.Length - 3);
        double needProd = double.Parse(currentTable[3]);

        if(DataManager.Instance.Prod < needProd)
            return;
        DataManager.Instance.SetSubProd(needProd, false);

        DataManager.Instance.itemStatus[key] = (int)TABLE_ITEMSTATUS.BOUGHT;
        DataManager.Instance.itemNum[key] = 1;
        DataManager.Instance.autoprodStatus[relationStageKey]--;

        DataManager.Instance.autoprodSpeed[relationStageKey] *= double.Parse(DataManager.Instance.TableItemAt(key)[4]);

        // Achievement
        if(DataManager.Instance.achievement.ContainsKey(key) && DataManager.Instance.achievement[key] == 0)
            DataManager.Instance.achievement[key] = 1;

        // Removes the filter and the popup stored by Action_ItemPopup.
        FilterManager.Instance.HideFilter();
        Destroy(objItemPopup);
    }
    /// <summary>
    /// Buys a manager with the same cost check and charge as DidBuy_TuneUp. It then sets the
    /// stage's autoprodAuto to 1 and restarts its timer at autoprodTime times autoprodTimeLvReward;
    /// 30 and 0.5 give 15.
    /// </summary>
    public void DidBuy_Manager(string key){
        Debug.Log(key);
        string relationStageKey = key.Replace("Manager", string.Empty);
        string[] currentTable = DataManager.Instance.TableItemAt(key);
        double needProd = double.Parse(currentTable[3]);

        if(DataManager.Instance.Prod < needProd)
            return;
        DataManager.Instance.SetSubProd(needProd, false);

        DataManager.Instance.itemStatus[key] = (int)TABLE_ITEMSTATUS.BOUGHT;
        DataManager.Instance.itemNum[key] = 1;
        DataManager.Instance.autoprodAuto[relationStageKey] = 1;
        DataManager.Instance.autoprodTimer[relationStageKey] = DataManager.Instance.autoprodTime[relationStageKey] * DataManager.Instance.autoprodTimeLvReward[relationStageKey];

        // 解説【Managerを購入Click】
        if(ExplainManager.Instance.isExplained[16] && !ExplainManager.Instance.isExplained[17]){
            Debug.Log("Managerを初めて購入した");
            ExplainManager.Instance.Explain(17);
            // The first manager purchase while isExplained[16] is set and isExplained[17] is not
            // calls Explain(17) and hides the panel shown in Start.
            objExplain.SetActive(false);
        }

        FilterManager.Instance.HideFilter();
        Destroy(objItemPopup);
    }

    /// <summary>
    /// Repeats the isExplained[18] check, so callers other than Action_Control are gated too.
    /// </summary>
    public void OpenBoost(){
        if(!ExplainManager.Instance.isExplained[18])
            return;

        GameObject boostPopup = Instantiate(Resources.Load("Prefab/BoostPopup")) as GameObject;
        boostPopup.name = "BoostPopup";
        boostPopup.SetActive(true);
    }

    public void OpenNavi(){
        StoryManager.Instance.ChangeStoryScene(2);
    }

    /// <summary>
    /// Each call creates a new instance. Renaming removes the "(Clone)" suffix that Instantiate
    /// adds to the object name.
    /// </summary>
    public void OpenFree(){
        GameObject freePopup = Instantiate(Resources.Load ("Prefab/FreePopup")) as GameObject;
        freePopup.name = "FreePopup";
    }
    public void OpenIAB(){
        GameObject iabPopup = Instantiate(Resources.Load ("Prefab/IABPopup")) as GameObject;
        iabPopup.name = "IABPopup";
    }
    public void OpenReview(){
        GameObject reviewPopup = Instantiate(Resources.Load ("Prefab/ReviewPopup")) as GameObject;
        reviewPopup.name = "ReviewPopup";
    }
    public void OpenShare(){
        GameObject sharePopup = Instantiate(Resources.Load ("Prefab/SharePopup")) as GameObject;
        sharePopup.name = "SharePopup";
    }
}
