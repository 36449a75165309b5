/*
 * Builds the status screen: a board of lifetime totals and a grid of achievement buttons from
 * tableAchievement. Start snapshots the achievement keys. Each Update rewrites both text columns,
 * then lets DispItemButtons create up to 100 buttons per frame until every key is consumed and
 * inited is set; from then on UpdateItemButtons shows each button as locked or open from
 * DataManager.achievement. A click opens the shared ItemPopup with the achievement's texts, cost 0
 * and no buy callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VelriNex;
using RENBENEX;

public class StatusView : MonoBehaviour {
    public Transform objParentAchievement;
    public GameObject objOriginAchievement;
    public RectTransform objVGroupShop;
    public Dictionary<string, GameObject> objItems = new Dictionary<string, GameObject>();
    /// <summary>
    /// Snapshot in the dictionary's enumeration order; createItemCnt indexes it.
    /// </summary>
    public string[] tableAchievementKeys;
    public int createItemCnt;
    /// <summary>
    /// Set when createItemCnt reaches the table count; it gates the refresh pass.
    /// </summary>
    public bool inited;

    public Text uiText_HeaderStatus;
    public Text uiText_HeaderAchievement;
    public Text uiText_Left;
    public Text uiText_Right;

    private GameObject objItemPopup;
    private Vector3 centerVec = new Vector2(0.5f, 0.5f);
    private string tuneUPPath = "PurchaseScene/TuneUpItem/TuneUpItem/";

    void Start(){
        tableAchievementKeys = new string[DataManager.Instance.tableAchievement.Keys.Count];
        DataManager.Instance.tableAchievement.Keys.CopyTo(tableAchievementKeys, 0);
        createItemCnt = 0;

        uiText_HeaderStatus.text = DataManager.Instance.tableSomething["StatusLineLabel"][1];
        uiText_HeaderAchievement.text = DataManager.Instance.tableSomething["StatusLineLabel"][2];
    }
    void Update(){
        // Labels come from StatusBoard columns 2 to 6, with a blank line after the third, so the
        // right column's values line up with them.
        uiText_Left.text = string.Format(
            "{0}\n{1}\n{2}\n\n{3}\n{4}\n",
            DataManager.Instance.tableSomething["StatusBoard"][2],
            DataManager.Instance.tableSomething["StatusBoard"][3],
            DataManager.Instance.tableSomething["StatusBoard"][4],
            DataManager.Instance.tableSomething["StatusBoard"][5],
            DataManager.Instance.tableSomething["StatusBoard"][6]
        );

        uiText_Right.text = string.Format(
            "{0}\n{1}\n{2}\n{3}\n{4}\n",
            Math.FormatFourLength(DataManager.Instance.sumprod),
            Math.FormatFourLength(DataManager.Instance.maxprod),
            // The date and the time go on separate lines, beside the label and the blank line after it.
            DataManager.Instance.firstProdTime.Replace(" ", "\n"),
            Math.FormatFourLength(DataManager.Instance.touchSumProd),
            Math.FormatFourLength(DataManager.Instance.touch)
        );

        DispItemButtons();
        if(!inited) return;
        UpdateItemButtons();
    }
    /// <summary>
    /// Refreshes every created button each frame. An achievement at 0 keeps the closed cover; any
    /// other value hides the cover and loads the icon if none is set, so a button created while
    /// locked gets its sprite once the achievement unlocks.
    /// </summary>
    private void UpdateItemButtons(){
        foreach (KeyValuePair<string, GameObject> o in objItems)
        {
            string currentKey = o.Key;
            string[] currentTable = DataManager.Instance.tableAchievement[o.Key];
            int currentStatus = DataManager.Instance.achievement[o.Key];

            // タイプ
            int getTypeNum = 0;
            // Column 3 is the type; an unparsable value becomes 0, which is shown.
            int.TryParse(currentTable[3], out getTypeNum);

            // タップアイテム、Manager、story　は表示しない
            if (currentKey == "touchProd0" || currentKey == "navi" || getTypeNum == 4 || getTypeNum == 3)
                continue;
            // These are the same keys DispItemButtons skips.
            if(currentKey.IndexOf("Manager") >= 0)
                continue;

            GameObject imgIcon = o.Value.FindDeep("Img_Icon", true);
            GameObject closeIcon = o.Value.FindDeep("Img_Close", true);

            Image button = imgIcon.GetComponent <Image>();

            // 図鑑ボタンを表示する
            if (currentStatus == 0){    // 解放条件を満たしていない
                closeIcon.SetActive(true);

            } else{                     // 表示条件を満たしている
                closeIcon.SetActive(false);
                // The null check loads each sprite once rather than on every frame.
                if(button.sprite == null){
                    button.sprite = Util.GetSprite(tuneUPPath + currentKey + ".png", centerVec);
                }
            }
        }
    }



    /// <summary>
    /// Handles up to 100 keys per call and sets inited once createItemCnt equals the table count.
    /// Skipped keys use continue, so they count toward the 100 but do not end the batch.
    /// </summary>
    private void DispItemButtons(){
        for (int i=0;i<100;i++){
            // 表示条件を満たしたアイテムをボタンにして表示する
            if(createItemCnt == DataManager.Instance.tableAchievement.Count){
                inited = true;
                return;
            }

            string currentKey = tableAchievementKeys[createItemCnt];
            string[] currentTable = DataManager.Instance.tableAchievement[currentKey];

            // タイプ
            int getTypeNum = 0;
            // Types 3 and 4, the keys touchProd0 and navi, and keys containing "Manager" get no
            // button.
            int.TryParse(currentTable[3], out getTypeNum);

            // 学習サポートが必要なアイテムは除く
            if (currentKey == "touchProd0" || currentKey == "navi" || getTypeNum == 4 || getTypeNum == 3){
                createItemCnt++;
                continue;
            }

            if(currentKey.IndexOf("Manager") >= 0){
                createItemCnt++;
                continue;
            }

            GameObject newItemButton = Instantiate(objOriginAchievement);
            newItemButton.transform.SetParent(objParentAchievement);
            newItemButton.transform.localScale = new Vector3(1f, 1f, 1f);
            newItemButton.SetActive(true);
            newItemButton.name = currentKey;
            objItems.Add(currentKey, newItemButton);

            GameObject imgIcon = newItemButton.FindDeep("Img_Icon", true);
            GameObject closeIcon = newItemButton.FindDeep("Img_Close", true);

            Image button = imgIcon.GetComponent <Image>();
            int currentStatus = DataManager.Instance.achievement[currentKey];
            // A locked achievement gets an empty sprite and the closed cover; UpdateItemButtons
            // loads the icon once the value becomes nonzero.
            if (currentStatus == 0){    // 解放条件を満たしていない
                createItemCnt++;
                button.sprite = null;
                closeIcon.SetActive(true);
            }
            else                        // 表示条件を満たしている
            {
                closeIcon.SetActive(false);
                button.sprite = Util.GetSprite(tuneUPPath + currentKey + ".png", centerVec);
                createItemCnt++;
            }
        }
    }

    /// <summary>
    /// Blocked only while a NaviPopup exists; otherwise every achievement, locked or not, opens
    /// with column 1 as description, column 2 as caption and a white tint.
    /// </summary>
    public void Action_ItemPopup(string buttonInfo)
    {
        GameObject naviPopup = GameObject.Find("NaviPopup");
        if(naviPopup != null)
            return;

        // aaaButtonのaaa部分を取得する
        var buttonName = ButtonUtility.GetObjName(buttonInfo);


        string[] currentTable = DataManager.Instance.tableAchievement[buttonName];
        objItemPopup = Instantiate(Resources.Load("Prefab/ItemPopup")) as GameObject;
        objItemPopup.name = "ItemPopup";
        ItemPopup itemPopup = objItemPopup.GetComponent <ItemPopup>();

        string description = currentTable[1];
        string purchaseCaption = currentTable[2];

        System.Action<string> iP_DidBuy = null;
        itemPopup.Action_UpdatePopup(
            description,
            purchaseCaption,
            tuneUPPath + buttonName + ".png",
            Color.white,
            buttonName,
            0,
            iP_DidBuy
        );
    }
    /// <summary>
    /// Same flow as SharePopup.Action_Share, but nothing is closed afterwards.
    /// </summary>
    public void Action_Share(){
        App.isPostBoost = true;
        string text = DataManager.Instance.Rep(Server.GetBind("share_text", 0), DataManager.Instance.Prod);
        SWorker.SocialWorker.CreateChooser(text, Application.persistentDataPath + "/title.png", delegate(SWorker.SocialWorkerResult result) {
            if(result == SWorker.SocialWorkerResult.Success)
                SNSManager.Instance.OnPostFacebook("OK");
        });
    }
}
