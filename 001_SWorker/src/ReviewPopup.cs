using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Review prompt whose texts come from columns 2 and 3 of the ReviewPopup row.
/// </summary>
public class ReviewPopup : MonoBehaviour {
    
    public TextMesh tmTitle;
    public TextMesh tmExplain1;

    void Start(){
        SMonoBehaviour<FilterManager>.Instance.ShowFilter((float)-79);
        tmTitle.text = SMonoBehaviour<DataManager>.Instance.tableSomething["ReviewPopup"][2];
        tmExplain1.text = SMonoBehaviour<DataManager>.Instance.tableSomething["ReviewPopup"][3];
    }

    public void Action_Close(){
        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void Action_Review(){
        // The coroutine runs on this popup, so destroying the popup stops it.
        StartCoroutine(ReviewManager.instance.LateReview());
    }
}
