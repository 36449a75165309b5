/*
 * Runs the title screen as a small state machine. In LOADING it waits for TitleModel.isInited,
 * then switches to TITLE and has TitleView show the tap prompt. In TITLE, a message from the
 * object named "Bt_Bg" moves to NONE and loads the "Loading" scene. The Init coroutine waits for
 * InputManager2 and installs input handlers that act only on button-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleController : MonoBehaviour, IRecieverMessage
{
	public TITLE_STATUS status;
	TITLE_STATUS oldStatus;
	TitleView titleView;
	TitleModel titleModel;
	string objectName = "TitleView";
	
	public enum TITLE_STATUS {
		LOADING,
		TITLE,
		MENU,
		SHOP,
		NONE,
	}

	public void OnRecieve (string callFuncName, GameObject sender, string param) {
		Debug.Log( string.Format("callFuncName:"+callFuncName+", sender:"+sender+", param:"+param+"" ) );

		if ( status == TITLE_STATUS.TITLE && sender.name == "Bt_Bg" ) {
			// Leaving TITLE before the load means later messages cannot start a second load.
			status = TITLE_STATUS.NONE;
			Application.LoadLevel("Loading");
		}
	}
	// Use this for initialization
	void Start () {
		gameObject.name = objectName;
		status = TITLE_STATUS.LOADING;
		oldStatus = TITLE_STATUS.LOADING;
		
		titleView = this.GetComponent<TitleView>();
		titleModel = this.GetComponent<TitleModel>();
		StartCoroutine(Init());
	}
	
	IEnumerator Init() {
		// InputManager2 may be created after this object, so the handlers are installed once it
		// exists.
		while ( InputManager2.instance == null ) {
			yield return null;
		}

		InputManager2.instance.OnButtonDown = (GameObject obj)=>{
			return;
		};
		InputManager2.instance.OnButtonOn = (GameObject obj)=>{
			return;
		};
		InputManager2.instance.OnButtonOff = ()=>{
			return;
		};
		InputManager2.instance.OnButtonUp = (GameObject obj)=>{
			// Objects without an OnTouch method are skipped instead of raising an error.
			obj.SendMessage("OnTouch", SendMessageOptions.DontRequireReceiver);
			return;
		};
	}
	
	// Update is called once per frame
	void Update () {
		switch (status) {
			
		case TITLE_STATUS.LOADING:
			if ( !titleModel.isInited ) {
			} else {
				status = TITLE_STATUS.TITLE;
				titleView.Init();
			}
			break;
			
		case TITLE_STATUS.TITLE:
			if ( oldStatus != status ) {
			}
			break;
		}
		
		// Recording the status last lets a case compare oldStatus and detect the first frame after
		// a change.
		oldStatus = status;
	}

	public void Action_FBTEST() {
		
		Application.LoadLevel("AdViewScene");
		
		// These objects are looked up by name, so renaming them breaks this cleanup.
		Destroy (GameObject.Find ("ManagerManager"));
		Destroy (GameObject.Find ("CoverManager"));
	}
}
