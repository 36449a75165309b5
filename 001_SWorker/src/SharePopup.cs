using UnityEngine;
using UnityEngine.UI;
using SWorker;
using VelriNex;
using RENBENEX;


/// <summary>
/// Share prompt; sharing sets the post boost flag before the chooser opens.
/// </summary>
public class SharePopup : MonoBehaviour {
    
    public TextMesh tmTitle;
    public TextMesh tmExplain1;

    void Start() {
        SMonoBehaviour<FilterManager>.Instance.ShowFilter((float)-79);
        tmTitle.text = SMonoBehaviour<DataManager>.Instance.tableSomething["SharePopup"][2];
        tmExplain1.text = SMonoBehaviour<DataManager>.Instance.tableSomething["SharePopup"][3];
    }

    public void Action_Close(){
        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void Action_Share(){
        App.isPostBoost = true;
        string text = SMonoBehaviour<DataManager>.Instance.Rep(Server.GetBind("share_text", 0), SMonoBehaviour<DataManager>.Instance.Prod);

        // The popup is destroyed right away; the result callback uses only singletons, not this
        // object.
        SocialWorker.CreateChooser(text, Application.persistentDataPath + "/title.png", delegate(SocialWorkerResult result) {
            if(result == SocialWorkerResult.Success)
                SMonoBehaviour<SNSManager>.Instance.OnPostFacebook("OK");
        });
        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        Destroy(this.gameObject);
    }
}
