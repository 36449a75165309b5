using UnityEngine;

// メインカメラにつける(ManagerManager が追加する).
public class CameraUtility : MonoBehaviour {
}
