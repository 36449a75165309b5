/*
 * Eases this object toward a followed object each frame, covering 1/20 of the remaining x and y
 * gap and copying its z; it stays put until SetFollow is called or after the followed object is
 * destroyed.
 */
using System.Collections;
using UnityEngine;

public class Spore : MonoBehaviour
{
    private GameObject followObject;
    private CommonSetting CS;
    private CommonSetting CS2;

    private void Start()
    {
        CS = GetComponent<CommonSetting>();
        StartCoroutine(Move());
    }

    public void SetFollow(GameObject follow)
    {
        this.followObject = follow;
        CS2 = followObject.GetComponent<CommonSetting>();
    }

    private IEnumerator Move()
    {
        for(;;) {
            yield return null;
            if (followObject)
            {
                CS.x += (CS2.x - CS.x) / 20f;
                CS.y += (CS2.y - CS.y) / 20f;
                CS.z = CS2.z;
            }
        }
    }
}
