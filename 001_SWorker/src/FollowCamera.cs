/*
 * Sets this object's y to the main camera's y, leaving x and z alone, once in Start and again
 * every frame. The camera is found by the MainCamera tag and searched for again while missing. An
 * error is logged when none exists.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {

    GameObject cam;

	void Start () {
        if (cam == null)
        {
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (cam == null)
        {
            Debug.LogError("not found");
            return;
        }

        Vector3 current = this.transform.position;
        current = new Vector3(current.x, cam.transform.position.y, current.z);
        this.transform.position = current;
	}
	
	void Update () {
        if (cam == null)
        {
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (cam == null)
        {
            Debug.LogError("not found");
            return;
        }

        Vector3 current = this.transform.position;
        current = new Vector3(current.x, cam.transform.position.y, current.z);
        this.transform.position = current;
    }
}
