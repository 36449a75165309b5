/*
 * Result dialog that shows the filter at -79 on Start and offers to share the production total. On
 * close, it requests the total_prod_inter interstitial, removes the filter and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using SWorker;
using VelriNex;
using RENBENEX;


public class ResultPopup : MonoBehaviour {
    public Text uiText_Title;
    public Text uiText_Disp;

    public void Action_Close(string text){
        AdManager.ins.ShowInterstitial("total_prod_inter", null, null);
        FilterManager.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void Action_Share(){
        // "%prod%" in the server share text becomes Prod as formatted by Math.FormatFourLength.
        string text = Server.GetBind("share_text", 0).Replace("%prod%", Math.FormatFourLength(DataManager.Instance.Prod));

        SocialWorker.CreateChooser(text, Application.persistentDataPath + "/title.png", delegate(SocialWorkerResult result) {
            if(result == SocialWorkerResult.Success)
                SNSManager.Instance.OnPostFacebook("OK");
        });
    }

    void Start(){
        FilterManager.Instance.ShowFilter(-79);
    }
}
