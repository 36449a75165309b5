using UnityEngine;

// 画面左上を原点とするピクセル座標(x 右向き, y 下向き)とワールドの z で置き場所を持つ.
// 他のスクリプトが x, y, z を書き換え, ここで毎フレーム transform に反映する.
// minTime はロングタッチがタップになるまでの秒数(InputManager が読む).
public class CommonSetting : MonoBehaviour {
	public float x;
	public float y;
	public float z;
	public float minTime;

	void Start() {
		Place ();
	}

	void LateUpdate() {
		Place ();
	}

	void Place() {
		transform.position = new Vector3 (Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits, z);
	}
}
