/*
 * Shows a navigation popup whose text and icons come from the DataManager.tableSomething row keyed
 * by the prefab name. Column 1 is the title, column 2 the text, and columns 3 onward hold one icon
 * per page. Each "OnClose" message moves to the next page. After pageNum pages it notifies
 * ExplainManager, hides the filter and destroys itself.
 */
using UnityEngine;

using VelriNex;

public class NaviPopup : MonoBehaviour, IRecieverMessage {
	public TextMesh tmTitle;
	public TextMesh tmExplain;
	public SpriteRenderer srTitleIcon;
	int pageCnt;
	string[] wall_order;
	public int pageNum = 1;

	string objname =  string.Empty;

	public void OnRecieve (string callFuncName, GameObject sender, string param)
	{
		if ( callFuncName == "OnClose" ) {
			this.pageCnt++;
			// With pageNum 3, the first two closes show the icons in columns 4 and 5, and the
			// third close ends the popup.
			if (this.pageCnt < this.pageNum) {
				this.srTitleIcon.sprite = Util.GetSprite (DataManager.Instance.tableSomething [objname] [3 + this.pageCnt], Util.center);
				InputManager.Instance.targetingObject = null;
				InputManager.Instance.oldObject = null;
				return;
			}
			Debug.Log( "OnRecieve OnClose");
			ExplainManager.Instance.OnClose();
			FilterManager.Instance.HideFilter();
			Destroy (this.gameObject);
		}
	}

	void Start () {
		gameObject.name = gameObject.name.Replace ("(Clone)", string.Empty);

		FilterManager.Instance.ShowFilter (eFilterType.Green);

		objname = gameObject.name;
		this.tmTitle.text = DataManager.Instance.tableSomething [objname] [1];
		this.tmExplain.text = DataManager.Instance.tableSomething [objname] [2];
		this.srTitleIcon.sprite = Util.GetSprite (DataManager.Instance.tableSomething [objname] [3], Util.center);
		// The table key is already kept in objname, so renaming the object does not affect later
		// page lookups.
		gameObject.name = "NaviPopup";
	}

}
