/*
 * Drives the tap target: each touch shows a floating "+value" text, marks the matching
 * achievement, counts taps toward an interstitial ad and adds production. Init holds the object at
 * z -999 until data is ready, then places it. Update keeps its y in step with the camera and
 * slides it out of view or back in depending on its height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelriNex;

public class TouchProd : MonoBehaviour
{
	Animator animator;
	bool isReadyTouch;
	int cntTouch;
	DataManager DM;
	public bool isAutoAddCollision;
	public bool isCameraFollow;
	public float x;
	public float y;
	public float z;
	Vector2 v;
	bool isHide;
	bool isAppear;
	bool isStart;
	bool isArrive;
	Vector3 scale;
	Vector3 miniScale;
	public GameObject kobito;

	IEnumerator Init ()
	{
		transform.position = new Vector3 (0, 0, -999);
		DM = DataManager.Instance;
		yield return StartCoroutine (DM.Inited ());
		if (isAutoAddCollision) {
			if (gameObject.GetComponent<BoxCollider2D> () != null) {
				// The collider is removed and added again so that a fresh BoxCollider2D is used.
				Destroy (gameObject.GetComponent<BoxCollider2D> ());
			}
			gameObject.AddComponent<BoxCollider2D> ();
		}
		// x and y are pixels from the top-left of the base area, with y pointing down.
		v = new Vector2 (Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits);
		transform.position = new Vector3 (v.x, v.y, z);
		scale = transform.localScale;
		miniScale = new Vector3 (scale.x * 0.9f, scale.y * 0.9f, scale.z * 1.0f);
		isReadyTouch = true;
	}

	// Use this for initialization
	void Start ()
	{
		cntTouch = 0;
		StartCoroutine (Init ());
	}

	// Update is called once per frame
	void Update ()
	{	
		v = new Vector2 (Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits);
		if (isCameraFollow) {
			v.y += Camera.main.transform.position.y;
		}
		transform.position = new Vector3 (transform.position.x, v.y, z);
		if (transform.position.y < -4f) {
			if (!isHide) {
				// Below -4, y grows 50 pixels a frame until it clamps at 800 and the target counts
				// as hidden.
				y += 50;
				if (y > 800) {
					y = 800;
					isHide = true;
					isAppear = false;
				}
			}
		}
		if (transform.position.y > -6.0f || isStart) {
			if (!isAppear && isHide) {
				isStart = true;
				if (!isArrive) {
					y -= 50;
				}
				// Coming back, y falls by 50 a frame until it drops below 450, then rises by 50 a
				// frame and clamps at 550, which ends the cycle.
				if (y < 450 || isArrive) {
					isArrive = true;
					y += 50;
					if (y > 550) {
						y = 550;
						isAppear = true;
						isHide = false;
						isStart = false;
						isArrive = false;
					}
				}
			}
		}
	}
	void OnLongTouchEnd ()
	{
		transform.localScale = scale;
	}

	void OnLongTouch ()
	{
		transform.localScale = miniScale;
	}

	/// <summary>
	/// Shared by all instances, so taps on any target count toward the same ad.
	/// </summary>
	static int tap_interstitial_cnt = 0;

	void OnTouch ()
	{
		if (!isReadyTouch) {
			return;
		}
		OnLongTouchEnd ();
		double tapValue = 0;
		// A missing item row stops the tap before any effect.
		if (DM.TableItemAt (DM.TouchprodName).Length <= 0) {
			return;
		}
		double.TryParse (DM.TableItemAt (DM.TouchprodName) [4], out tapValue);
		GameObject obj = Util.CreateGameObject ("Lib/EnemyManager/DamageTemplate", "DamageTemplate", transform);
		TextData td = new TextData ();
		td.color = Color.green;
		td.pos = new Vector3 (transform.position.x + Random.Range (-0.1f, 0.1f) + 0.5f, transform.position.y + 0.5f, transform.position.z);
		td.mes = "+" + tapValue;
		obj.SendMessage ("Init", td);

		if (DM.achievement.ContainsKey (DM.TouchprodName)) {
			// Only a 0 value is raised to 1, which Achievement then sees as newly unlocked.
			if (DM.achievement [DM.TouchprodName] == 0) {
				DM.achievement [DM.TouchprodName] = 1;
			}
		}
		tap_interstitial_cnt++;
		int tapMax = 10;
		// If the server value does not parse, TryParse sets tapMax to 0, so the default is put back.
		if (!int.TryParse (Server.GetBind ("tap_interstitial_cnt", 0), out tapMax)) {
			tapMax = 10;
		}
		if (tap_interstitial_cnt >= tapMax) {
			tap_interstitial_cnt = 0;
			AdManager.ins.ShowInterstitial ("tap_inter");
		}
		cntTouch++;
		// The explanation shows only on the 15th tap.
		if (cntTouch == 15) {
			ExplainManager.Instance.Explain (2);
		}
		Prod (int.Parse (DM.TableItemAt (DM.TouchprodName) [9]));
		SoundManager.Instance.PlaySE (0);
	}

	void OnAnimation ()
	{
		animator.SetBool ("touch", false);
	}

	void Prod (int num)
	{
		DM.SetAddProd (num);
	}
}
