/*
 * Sizes the camera to the base resolution and scrolls it vertically in Main. OnSlide turns a drag
 * into an impulse ay. Update halves ay each frame, applies it to the position and clamps y between
 * limitBottomY and limitTopY, which are pixel values divided by Global.PixelToUnits.
 * ChangeLimitBottom moves the camera and stops any motion.
 */
using UnityEngine;

public class MainCameraSetting : SMonoBehaviour<MainCameraSetting> {
	public float limitBottomY = -900;
	public float limitTopY;

    private float slideResist;

    Vector3 pos;

    float accel;
	float vector;
    float ddy;
    float ay;

    void Start() {
        DontDestroyOnLoad(gameObject);

        Camera cam = GetComponent<Camera>();

        cam.orthographicSize = Global.BaseScreenHeight / Global.PixelToUnits / 2;
        float viewRate = Global.BaseScreenHeight / Global.BaseScreenWidth;
        float screenRate = (float)Screen.height / (float)Screen.width;
        // Keeps the base aspect ratio with black bars. With viewRate 1.5 and screenRate 2.0, r is
        // 0.75 and the viewport spans y 0.125 to 0.875.
        if (viewRate > screenRate) {
            float r = screenRate / viewRate;
            cam.rect =  new Rect((1 - r) * 0.5f, 0, r, 1);
        } else {
            float r = viewRate / screenRate;
            cam.rect = new Rect(0, (1 - r) * 0.5f, 1, r);
        }

        slideResist = Global.PixelToUnits * Global.PixelToUnits / 10;

		cam.depth = 0;
        cam.backgroundColor = new Color(0, 0, 0);

		transform.position = new Vector3(0f, 0f, Global.TopZ);
        pos = transform.position;
    }

	void Update() {

		if (Application.loadedLevelName != "Main") {
			return;
		}

		if (SceneCreator.Instance == null) {
			return;
		}

		if (SceneCreator.Instance.nowScene == null) {
			return;
		}

		if (SceneCreator.Instance.nowScene.name == null) {
			return;
		}

		if (SceneCreator.Instance.nowScene.name == "ProdScene") {
			//限界位置を手持ち画面用に戻す
			limitBottomY = -2850.0f;
		}


        // The whole of ddy is applied each frame, so an impulse of -8 moves -8, -4, -2 and so on,
        // about -16 in total. Reaching a limit cancels the rest.
        ddy += ay;
        ay /= 2;

        if (ddy < 0) {
            float val = ddy;
            pos.y += val;
            ddy -= val;
        } else if (ddy > 0) {
            float val = ddy;
            pos.y += val;
            ddy -= val;
        }
        if (pos.y > limitTopY / Global.PixelToUnits) {
            pos.y = limitTopY / Global.PixelToUnits;
            ay = 0;
        } else if(pos.y < limitBottomY / Global.PixelToUnits){
            pos.y = limitBottomY / Global.PixelToUnits;
            ay = 0;
        }

        transform.position = pos;
    }

    public void OnSlide(float dy) {
        pos = transform.position;
        // The push grows with the square of the drag and keeps its sign, so an upward drag moves
        // the camera down.
        ay -= dy * Mathf.Abs(dy) / slideResist;
    }
		

	public void ChangeLimitBottom(float y, float nowPos = 0){
		limitBottomY = y;
		pos.y = nowPos;

		vector = 0;
		accel = 0;
		ddy = 0;
		ay = 0;
	}
}
