/*
 * Each frame rebuilds the list of promotion buttons to show. Share is always included; Review,
 * Wall and IAB are added only when their server bind reads "1", and Wall also needs ReviewManager
 * to allow it. When the layout must be redone, all four buttons are hidden, and the listed ones
 * are reactivated in list order and spaced 1.2 units apart, centered on x = 0.
 */
using UnityEngine;
using System.Collections.Generic;
using VelriNex;

public class AttractionController : MonoBehaviour {

    public GameObject OBJ_IAB;
    public GameObject OBJ_Wall;
    public GameObject OBJ_Review;
    public GameObject OBJ_Share;

    int oldCount;

	void Start () {
	}
	
	void Update () {
        List<GameObject> list = new List<GameObject>();
        list.Add(OBJ_Share);
        if (Server.GetBind("is_review_popup_disp", 0) == "1") list.Add(OBJ_Review);
        if (Server.GetBind("admode_wall", 0) == "1" && ReviewManager.instance.InvisibleWallButton()) list.Add(OBJ_Wall);
        if (Server.GetBind("admode_iab", 0) == "1") list.Add(OBJ_IAB);

        // Layout is redone when the number of buttons changes, or when a listed button is still
        // hidden because a different set has the same count.
        if (oldCount != list.Count || list.Exists(go => !go.activeSelf))
        {
            oldCount = list.Count;

            OBJ_IAB.SetActive(false);
            OBJ_Wall.SetActive(false);
            OBJ_Review.SetActive(false);
            OBJ_Share.SetActive(false);

            // Starting x for a centered row: with 3 buttons diff = 1.2, so they land at 1.2, 0 and
            // -1.2.
            float diff = 0.6f * (list.Count - 1);

            foreach (GameObject go in list)
            {
                go.SetActive(true);
                go.transform.position = new Vector3(diff, go.transform.position.y, go.transform.position.z);

                diff -= 1.2f;
            }
        }
	}
}
