using UnityEngine;

// スプライトのボタン. タップ(InputManager/InputManager2 の "OnTouch")を
// receiver の IRecieverMessage.OnRecieve(callFuncName, このボタン, param) にする.
// FollowObject の SendMessage("OnRecieve", 名前) はその名前で同じように渡す.
public class SpriteButton : MonoBehaviour {
	public GameObject receiver;
	public string callFuncName = string.Empty;
	public string param = string.Empty;

	void OnTouch() {
		Send (callFuncName);
	}

	public void OnRecieve(string funcName) {
		Send (funcName);
	}

	void Send(string funcName) {
		if (receiver == null) {
			Debug.Log ("SpriteButton " + name + ": no receiver");
			return;
		}
		foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour> ()) {
			IRecieverMessage r = mb as IRecieverMessage;
			if (r != null) {
				r.OnRecieve (funcName, gameObject, param);
			}
		}
	}
}
