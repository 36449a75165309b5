/*
 * Shows a boost-purchase popup over a dimming filter. Start fills the popup text and, for each
 * button, reads a table row giving format strings, a duration in minutes, a multiplier and a chip
 * cost. Update then keeps interactable only the buttons the user's chips can cover. Buying sends a
 * negative chip amount to the server; in the callback it starts the boost and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using VelriNex;

public class BoostPopup : MonoBehaviour
{
    public TextMesh tmTitle;
    public TextMesh tmDisp;

    public GameObject[] objBt_Boost;

    public BoostData[] boostDatas;
    /// <summary>
    /// One purchasable option. Index i matches objBt_Boost[i] and the "BoostPopup_(i+1)" table row.
    /// </summary>
    public struct BoostData
    {
        public int minutes;
        public double boostUP;
        public int cost;
    }

    void Start()
    {
        //Dim
        FilterManager.Instance.ShowFilter(-79f);
        
        //タイトル
        tmTitle.text = DataManager.Instance.tableSomething["BoostPopup"][1];

        //注釈
        tmDisp.text = string.Format(DataManager.Instance.tableSomething["BoostPopup"][2], User.chip);

        //ボタン
        boostDatas = new BoostData[objBt_Boost.Length];
        for (int i = 0; i < objBt_Boost.Length; i++)
        {
            string[] lineData = DataManager.Instance.tableSomething["BoostPopup_" + (i + 1)];

            BoostData data = new BoostData();
            // If a column fails to parse, TryParse leaves that field at 0, so the option gets 0
            // minutes, a multiplier of 0 or a cost of 0.
            int.TryParse(lineData[3], out data.minutes);
            double.TryParse(lineData[4], out data.boostUP);
            int.TryParse(lineData[5], out data.cost);

            Text tIn = objBt_Boost[i].FindDeep("Text_In").GetComponent<Text>();
            Text tOut = objBt_Boost[i].FindDeep("Text_Out").GetComponent<Text>();
            tIn.text = string.Format(lineData[2], data.cost);
            tOut.text = string.Format(lineData[1], data.minutes, data.boostUP);

            boostDatas[i] = data;
        }
    }

    void Update()
    {
        for (int i = 0; i < objBt_Boost.Length; i++)
        {
            if (User.chip < boostDatas[i].cost)
            {
                Button bt = objBt_Boost[i].GetComponent<Button>();
                bt.interactable = false;
            }
            else
            {
                Button bt = objBt_Boost[i].GetComponent<Button>();
                bt.interactable = true;
            }
        }
    }

    public void Action_Close()
    {
        FilterManager.Instance.HideFilter();
        Destroy(gameObject);
    }
    public void Action_Buy(string text)
    {
        // The button text gives a 1-based ID, which is turned into an index into boostDatas.
        int id = ButtonUtility.GetID(text) - 1;
        Debug.Log("ID:" + id);

        if (id < 0) return;
        if (User.chip < boostDatas[id].cost) return;

        // The cost is sent as a negative amount. The callback does not read res; it sets boost to
        // minutes × 60 seconds, so a 30-minute row gives 1800.
        ServerManager.instance.ChipAPI("buy", -boostDatas[id].cost, (bool res) =>
        {
            SoundManager.Instance.PlaySE(7);
            //Boost
            //ブースト効果を発揮
            DataManager.Instance.boost = (double)boostDatas[id].minutes * 60f;
            DataManager.Instance.boostX = boostDatas[id].boostUP;

            FilterManager.Instance.HideFilter();
            Destroy(gameObject);
        });
    }
}
