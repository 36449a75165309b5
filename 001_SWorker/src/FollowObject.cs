/*
 * Attaches this object under a parent found by path, then tracks a target found by path at the
 * given x/y offset while keeping its own z. Nothing happens until the parent exists. While the
 * target is missing, the object is reparented as the parent's last child every frame. Once
 * tracking, a pending sendMessage string is delivered to the parent's OnRecieve a single time and
 * then cleared.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{

    [SerializeField]
    GameObject followObj;

    [SerializeField]
    GameObject followParent;

    [SerializeField]
    public Vector3 relativePos;

    [SerializeField]
    public string followObjpath = string.Empty;
    [SerializeField]
    public string followParentpath = string.Empty;

    [SerializeField]
    public string sendMessage = string.Empty;

    void Update()
    {
        if (followParent == null)
        {
            followParent = GameObject.Find(followParentpath);
            if (followParent == null)
            {
                return;
            }
        }
        if(followObj == null)
        {
            followObj = GameObject.Find(followObjpath);

            this.transform.SetParent(followParent.transform);
            this.transform.SetAsLastSibling();
        }
        else
        {
            this.transform.position = new Vector3(followObj.transform.position.x + relativePos.x, followObj.transform.position.y + relativePos.y, this.transform.position.z);

            if (sendMessage != string.Empty)
            {
                followParent.SendMessage("OnRecieve", sendMessage);
                sendMessage = string.Empty;
            }
        }
    }
}
