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
		foreach (IRecieverMessage r in receiver.GetComponents<IRecieverMessage> ()) {
			r.OnRecieve (funcName, gameObject, param);
		}
	}
}
