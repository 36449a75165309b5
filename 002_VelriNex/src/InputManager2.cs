/*
 * Tracks one pressed 2D object per mouse press and reports it through callbacks. On press it
 * raycasts from the main camera, picks the hit with the lowest z, and fires OnButtonDown. While
 * the button is held it fires OnButtonOn each frame, and OnButtonOff fires every frame the button
 * is up. On release OnButtonUp fires if the ray still hits that object. Outside the Start and
 * Title scenes the object destroys itself.
 */
using UnityEngine;
using System;

public class InputManager2 : MonoBehaviour {
	public static InputManager2 instance=null;
	public GameObject obj;

	public Action<GameObject> OnButtonDown = null;
	public Action<GameObject> OnButtonUp = null;
	public Action<GameObject> OnButtonOn = null;
	public Action OnButtonOff = null;

	private string objectName = "InputManager";

	void Start () {

		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;

		name = objectName;
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.loadedLevelName != "Start" 
			&& Application.loadedLevelName != "Title") {
			GameObject.Destroy (gameObject);
		}
		//http://stackoverflow.com/questions/30626536/2d-top-down-draw-order-z-indexing-for-raycasthit2d/30655798#30655798
		if (Input.GetMouseButtonDown(0))
		{
			obj = null;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Casts 10 units along the camera ray, so 2D colliders under the pointer are found at
			// any depth within that distance.
			RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, 10f);
			for (int i = 0; i < hits.Length; ++i)
			{
				if(hits[i] == false) continue;

				// A later hit replaces the current pick only when its world z is below the current
				// object's, so the frontmost object is picked. OnButtonDown fires once, for the pick.
				if(obj != null && obj.transform.position.z <= hits[i].transform.position.z) continue;

				obj = hits[i].collider.gameObject;

			}
			if(obj && OnButtonDown != null)
			{
				OnButtonDown(obj);
			}
		}
		if (Input.GetMouseButton (0)) {
			if(obj != null && OnButtonOn != null)
			{
				OnButtonOn(obj);
			}
		} else {
			if (OnButtonOff != null) {
				OnButtonOff ();
			}
		}
		if (Input.GetMouseButtonUp(0) && obj)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, 10f);
			for (int i = 0; i < hits.Length; ++i)
			{
				if(hits[i] && obj == hits[i].collider.gameObject && OnButtonUp != null)
				{
					OnButtonUp(obj);
				}

			}
			obj = null;
		}

	}
}
