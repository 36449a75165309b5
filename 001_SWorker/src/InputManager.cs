/*
 * Reads input each frame. Escape triggers one back navigation per press. SlideObject turns drags
 * into story or camera scrolling and handles long touches, and Touch3DObject sends OnTouch3D to
 * the 3D object under a new touch. The touch helpers read the mouse in the editor and finger
 * touches on Android or iPhone, returning false or zero elsewhere. The last 2D raycast is kept in
 * hit and read by later calls, so GetHitObject must run before CheckSlideAtTouch or
 * FoundBackTouchObject.
 */
using UnityEngine;

public class InputManager : SMonoBehaviour<InputManager> {
    public bool isLockEscape;

    private Ray ray;
    private RaycastHit2D hit;
    private Ray ray3D;
    private RaycastHit hit3D;
    private bool isTouching;
    private Vector3 startPos;
    public Vector3 deltaDir;
    private float dtime;


    public GameObject oldObject;
    public GameObject targetingObject;
	public string targetName = "WhiteBoard";
	private float minTime;
	public float pushTimer;

    void Update() {
        Close();
        SlideObject();
        Touch3DObject();
    }

    public void Close() {
        if (Global.isIPhone) {
            return;
        }
        // isLockEscape stays set while the key is held, so BackDirectories runs once per press.
        // Releasing the key clears it.
        if (Input.GetKey(KeyCode.Escape) && !isLockEscape) {
            Debug.Log("------------------------");
            Debug.Log("Use Back Key");
            Debug.Log("------------------------");
			SceneCreator.Instance.BackDirectories("ProdScene");
            isLockEscape = true;
        } else if (!Input.GetKey(KeyCode.Escape)) {
            isLockEscape = false;
        }
    }


    #region Touch/Mouse共通関数

    /// <summary>
    /// A finger index not below touchCount counts as no touch.
    /// </summary>
    public bool TouchBegan(int finger = 0) {
        if (Global.isEditor) {
            return Input.GetMouseButtonDown(0);
        }
        if ((Global.isAndroid || Global.isIPhone)) {
            if (Input.touchCount > finger) {
                return (Input.GetTouch(finger).phase == TouchPhase.Began);
            }
        }
        return false;
    }

    public bool TouchEnded(int finger = 0) {
        if (Global.isEditor) {
            return Input.GetMouseButtonUp(0);
        }
        if ((Global.isAndroid || Global.isIPhone)) {
            if (Input.touchCount > finger) {
                return (Input.GetTouch(finger).phase == TouchPhase.Ended);
            }
        }
        return false;
    }

    public Vector3 TouchPosition(int finger = 0) {
        if (Global.isEditor) {
            return Input.mousePosition;
        }
        if ((Global.isAndroid || Global.isIPhone)) {
            if (Input.touchCount > finger) {
                return Input.GetTouch(finger).position;
            }
        }
        return Vector3.zero;
    }

    #endregion


    #region クリック関数

    /// <summary>
    /// Sends OnTouch to the 2D collider under a new touch and reports whether one was hit.
    /// </summary>
    public bool TouchObject() {
        if (!TouchBegan(0)) return false;
        GetHitObject();
        if (hit.collider != null) {
            GameObject obj = hit.collider.gameObject;
            if (obj != null) {
                obj.SendMessage("OnTouch", SendMessageOptions.DontRequireReceiver);
                return true;
            }
        }
        return false;
    }

    public void GetHitObject() {
        ray = Camera.main.ScreenPointToRay(TouchPosition(0));
        hit = Physics2D.Raycast(ray.origin, ray.direction);
    }

    public bool GetHit3DObject() {
        ray3D = Camera.main.ScreenPointToRay(TouchPosition(0));
        return Physics.Raycast(ray3D, out hit3D);
    }

    public void Touch3DObject() {
        if (!TouchBegan(0)) return;
        if (GetHit3DObject()) {
            GameObject obj = hit3D.collider.gameObject;
            if (obj != null) {
                obj.SendMessage("OnTouch3D", SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
    }

    /// <summary>
    /// Looks past the current hit. Each pass raycasts again with the minimum depth set one unit
    /// beyond the last hit's z. With the default n of 2 the loop runs once, and if nothing lies
    /// behind, hit is restored.
    /// </summary>
    public void FoundBackTouchObject(int n = 2) {
        float z = -100;
        if (hit.collider == null) return;
        RaycastHit2D oldhit = hit;
        for (int i = 2; i <= n; i++) {
            // Z座標でフィルタリング
            z = hit.collider.transform.position.z + 1;
            hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, -5, z);
            if (hit.collider == null) {
                hit = oldhit;
                return;
            }
            Debug.Log("" + i + "番目は" + hit.collider.gameObject.name + ":" + z);
        }
    }

    #endregion


    #region モバオクのスライド共通処理

    /// <summary>
    /// Only a touch on the object named targetName leaves isTouching set and allows sliding. Any
    /// other hit becomes the long-touch target, with minTime taken from its CommonSetting, or 0 if
    /// it has none.
    /// </summary>
    public void CheckSlideAtTouch() {
        // CommonSettingがない場合の処理
        isTouching = true;
        dtime = 0;
        if (hit.collider == null) {
            isTouching = false;
            return;
        }
        if (hit.collider.gameObject.name != targetName) {
            isTouching = false;
            oldObject = hit.collider.gameObject;
            targetingObject = hit.collider.gameObject;
			minTime = targetingObject.GetComponent<CommonSetting> () == null ? 0 : targetingObject.GetComponent<CommonSetting> ().minTime;
			pushTimer = 0.0f;
        }
    }

    #endregion


    #region モバオクのスライド実体

    public void SlideObject(int finger = 0) {
        // スライド
        if (TouchBegan(0)) {
            GetHitObject();
            CheckSlideAtTouch();
        }
        if (isTouching) {
            // The first frame of a touch records where it started. Later frames measure the drag
            // at half scale; Story and Main use it and then start a new drag origin.
            if (dtime == 0) {
                dtime += Time.deltaTime;
                startPos = TouchPosition(0);
            } else {
                deltaDir = TouchPosition(0) - startPos;
                // For example, a 40 pixel upward drag gives a slide of 20.
                float deltaY = deltaDir.y * 0.5f;
                if (hit.collider != null) {
                    GameObject obj = hit.collider.gameObject;
                    if (obj != null) {
                        if (Application.loadedLevelName == "Story") {
                            StoryManager.Instance.OnSlide(deltaY);
                            dtime = 0;
                        } else if (Application.loadedLevelName == "Main") {
                            MainCameraSetting.Instance.OnSlide(deltaY);
                            dtime = 0;
                        }
                    }
                }
            }
        }

        // ロングタッチ
		if (targetingObject != null && minTime >= 0) {
			// Every frame the target gets OnLongTouch and pushTimer grows. If the finger moves
			// onto another object, the old one gets OnLongTouchEnd, and the object behind the new
			// hit becomes the target with a fresh timer. Releasing after pushTimer exceeds minTime
			// sends OnTouch. Before that point, the old object gets OnLongTouchEnd each frame.
			targetingObject.SendMessage ("OnLongTouch", SendMessageOptions.DontRequireReceiver);
			pushTimer += Time.deltaTime;

			GetHitObject ();
			if (hit.collider != null) {
				targetingObject = hit.collider.gameObject;
				if (targetingObject != oldObject) {
					pushTimer = 0;
					oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver);
					targetingObject = null;

					FoundBackTouchObject (2);
					CheckSlideAtTouch ();
				}
				if (pushTimer > minTime) {
					if (TouchEnded (0)) {
						isTouching = false;
						targetingObject.SendMessage ("OnTouch", SendMessageOptions.DontRequireReceiver);
						targetingObject = null;
						oldObject = null;
						pushTimer = 0;
					}
				} else {
					oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver);
				}
			} else {
				oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver);
			}
		}
		// コールバック入れないとロングタッチモードが解除されないので、TouchEndで保険かけておく
		if (TouchEnded (0)) {
			isTouching = false;
			targetingObject = null;
			oldObject = null;
			pushTimer = 0;
		}
    }

    #endregion
}
