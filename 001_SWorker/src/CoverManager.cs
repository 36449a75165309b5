/*
 * A single persistent sprite drawn at sorting order 9999 that trails the main camera in each
 * LateUpdate, 0.5 units further along z. Any second instance destroys itself in Start.
 */
using UnityEngine;

public class CoverManager : MonoBehaviour
{
    public static CoverManager instance = null;

    public GameObject cam;
    public SpriteRenderer sr;

    void Start()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;

        sr = GetComponent<SpriteRenderer>();
        sr.sortingOrder = 9999;

        DontDestroyOnLoad(gameObject);
    }

    void LateUpdate()
    {
        // The camera is looked up again whenever the reference is missing, such as after a scene
        // change destroys the previous camera.
        if (cam == null)
        {
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (cam != null)
        {
            this.transform.position = cam.transform.position + new Vector3(0, 0, 0.5f);
        }
    }

}
