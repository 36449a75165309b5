/*
 * Review dialog that shows the filter, fills its two texts from ReviewPopup columns 2 and 3, and
 * runs ReviewManager.LateReview as a coroutine on this object.
 */
using UnityEngine;
using UnityEngine.UI;


public class ReviewPopup : MonoBehaviour {
    
    public TextMesh tmTitle;
    public TextMesh tmExplain1;

    void Start(){
        FilterManager.Instance.ShowFilter(-79);
        tmTitle.text = DataManager.Instance.tableSomething["ReviewPopup"][2];
        tmExplain1.text = DataManager.Instance.tableSomething["ReviewPopup"][3];
    }

    public void Action_Close(){
        FilterManager.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void Action_Review(){
        StartCoroutine(ReviewManager.instance.LateReview());
    }
}
