/*
 * Share dialog that shows the filter, fills its texts from SharePopup columns 2 and 3, and, when
 * sharing, opens the system chooser with text from Rep and title.png, then closes at once.
 */
using UnityEngine;
using UnityEngine.UI;
using SWorker;
using VelriNex;
using RENBENEX;


public class SharePopup : MonoBehaviour {
    
    public TextMesh tmTitle;
    public TextMesh tmExplain1;

    void Start() {
        FilterManager.Instance.ShowFilter(-79);
        tmTitle.text = DataManager.Instance.tableSomething["SharePopup"][2];
        tmExplain1.text = DataManager.Instance.tableSomething["SharePopup"][3];
    }

    public void Action_Close(){
        FilterManager.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void Action_Share(){
        // Set before the chooser opens, whatever the share result.
        App.isPostBoost = true;
        string text = DataManager.Instance.Rep(Server.GetBind("share_text", 0), DataManager.Instance.Prod);

        // The callback reports to SNSManager only on Success.
        SocialWorker.CreateChooser(text, Application.persistentDataPath + "/title.png", delegate(SocialWorkerResult result) {
            if(result == SocialWorkerResult.Success)
                SNSManager.Instance.OnPostFacebook("OK");
        });
        FilterManager.Instance.HideFilter();
        Destroy(this.gameObject);
    }
}
