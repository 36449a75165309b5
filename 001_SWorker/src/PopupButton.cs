using UnityEngine;

// Sprite button that opens its popup anew at each tap: the view Resources/Prefab/{popup}, named so.
public class PopupButton : MonoBehaviour
{
	public string popup;

	void OnTouch ()
	{
		GameObject obj = Instantiate (Resources.Load ("Prefab/" + popup)) as GameObject;
		obj.name = popup;
	}
}
