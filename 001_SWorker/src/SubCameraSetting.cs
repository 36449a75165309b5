/*
 * Copies the MainCamera-tagged object's position after each frame's updates, looking it up again
 * whenever the reference is missing.
 */
using UnityEngine;

public class SubCameraSetting : MonoBehaviour {
    public GameObject cam;
    
    void LateUpdate() {
        if (!cam) {
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }
        if (cam) {
            transform.position = cam.transform.position;
        }
    }
}
