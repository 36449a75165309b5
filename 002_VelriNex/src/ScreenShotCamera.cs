using UnityEngine;

// メインカメラにつける(ManagerManager が追加する).
public class ScreenShotCamera : MonoBehaviour {
}
