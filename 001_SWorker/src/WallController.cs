/*
 * Shows an ad-wall popup over a dimming filter and receives button messages through OnRecieve.
 * Start reads wall_order from the server, removes noah when its wall cannot open, splits on "|"
 * and activates the layout pattern for exactly one, two or three entries. A "Wall" message takes
 * the ID from the third underscore-separated part of the sender's name and opens the matching
 * wall. "OnClose" hides the filter and destroys the popup.
 */
using UnityEngine;
using VelriNex;

public class WallController : MonoBehaviour, IRecieverMessage
{

    public TextMesh tmTitle;
    public TextMesh tmDisp;
    public GameObject Pattern1;
    public GameObject Pattern2;
    public GameObject Pattern3;

    string[] wallOrders;

    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        if (callFuncName == "OnClose")
        {
            FilterManager.Instance.HideFilter();
            Destroy(gameObject);
        }

        if (callFuncName == "Wall")
        {
            // For example, a sender named Bt_Wall_2 gives id 2, which selects wallOrders[1]. Names
            // with fewer than three parts are ignored.
            string[] nameParts = sender.name.Split("_"[0]);
            if (nameParts.Length < 3) return;
            
            int id = 0;
            int.TryParse(nameParts[2], out id);

            if (wallOrders.Length < id) return;

            switch(wallOrders[id - 1])
            {
                case "ca":
                    CARewardManager.instance.OnOpen();
                    break;
                case "noah":
                    AD_NoahManager.instance.OpenWall();
                    break;
            }
        }
    }

	void Start ()
    {
        FilterManager.Instance.ShowFilter(-79f);

        //タイトル
        tmTitle.text = DataManager.Instance.tableSomething["FreePopup"][2];

        //注釈
        tmDisp.text = DataManager.Instance.tableSomething["FreePopup"][3];

        //ボタン設定
        string wall_order = Server.GetBind("wall_order", 0);
        Pattern1.SetActive(false);
        Pattern2.SetActive(false);
        Pattern3.SetActive(false);

        if (wall_order == string.Empty) return;

        // Removing "noah" leaves an empty slot that RemoveEmptyEntries then discards, so "ca|noah"
        // becomes just ["ca"].
        if (AD_NoahManager.instance.IsOpenWallCheck() == false) wall_order = wall_order.Replace("noah", string.Empty);

        wallOrders = wall_order.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
        int itemCount = wallOrders.Length;
        if (itemCount == 1) Pattern1.SetActive(true);
        else if (itemCount == 2) Pattern2.SetActive(true);
        else if (itemCount == 3) Pattern3.SetActive(true);
	}
}
