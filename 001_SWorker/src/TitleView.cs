/*
 * Hides the tap prompt at startup; TitleController calls Init to show it once the model is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleView : MonoBehaviour {
	
	TitleController titleController;
	TitleModel titleModel;

	public Image uiImage_Tap;
	
	void Start () {
		titleController = this.GetComponent<TitleController>();
		titleModel = this.GetComponent<TitleModel>();

		uiImage_Tap.enabled = false;
	}

	public void Init() {
		uiImage_Tap.enabled = true;
	}
}
