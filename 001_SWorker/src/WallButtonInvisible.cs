/*
 * Each frame shows or hides a button. When the admode_wall bind is "1" and
 * ReviewManager.InvisibleWallButton() returns true, its sprite and image turn opaque, the collider
 * and button enable, and its direct children activate. Otherwise they turn fully transparent,
 * disabled and inactive. Start caches the four components once, and each is null-checked, so the
 * object may carry any subset of them.
 */
using UnityEngine;
using VelriNex;
using UnityEngine.UI;

public class WallButtonInvisible : MonoBehaviour {

    SpriteRenderer sr;
    BoxCollider2D bc;
    Image uiImage;
    Button btButton;

    // Use this for initialization
    void Start () {
        sr = this.GetComponent<SpriteRenderer>();
        bc = this.GetComponent<BoxCollider2D>();
        uiImage = this.GetComponent<Image>();
        btButton = this.GetComponent<Button>();
    }
	
	// Update is called once per frame
	void Update () {
        // Both conditions are read again every frame, so the button follows changes to either
        // without a restart.
        if(Server.GetBind("admode_wall", 0) == "1" && ReviewManager.instance.InvisibleWallButton())
        {
            if(sr != null)
            sr.color = new Color(1,1,1,1);
            if(uiImage != null)
            uiImage.color = new Color(1,1,1,1);
            if(bc != null)
            bc.enabled = true;
            if(btButton != null)
            btButton.enabled = true;
            foreach(Transform trans in this.transform){
                trans.gameObject.SetActive(true);
            }
        }
        else
        {
            if(sr != null)
            sr.color = new Color(1,1,1,0);
            if(uiImage != null)
            uiImage.color = new Color(1,1,1,0);
            if(bc != null)
            bc.enabled = false;
            if(btButton != null)
            btButton.enabled = false;
            foreach(Transform trans in this.transform){
                trans.gameObject.SetActive(false);
            }
        }
    }
}
