/*
 * Shows one shared loading indicator while any caller has an open request, and pauses game time
 * while it is visible. Callers register a name through Show and clear it through Hide. The
 * indicator and pause turn on with the first entry and off when the list empties. Entries from
 * null objects, which use the empty name, are cleared by Update on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

using VelriNex;

public class IndicatorManager : MonoBehaviour
{
    public static IndicatorManager instance = null;

    public GameObject indicator;
    /// <summary>
    /// May hold the same name more than once, and Hide removes all copies of a name together.
    /// </summary>
    private List<string> requestList = new List<string>();

    TimePauser timePauser;

    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        indicator.SetActive(false);
    }

    void Update()
    {
        if (requestList.Count <= 0)
        {
            indicator.SetActive(false);
            return;
        }
        foreach (string request in requestList.ToArray())
        {
            if(request == string.Empty)
            {
                Hide(string.Empty);
            }
            else
            {
                Debug.Log("list:" + request);
            }
        }
    }

    public bool IsShowing()
    {
        return indicator.activeSelf;
    }

    public bool ContainsObj(string obj)
    {
        return requestList.Contains(obj);
    }
    public bool ContainsObj(GameObject obj)
    {
        if (obj == null)
        {
            return ContainsObj(string.Empty);
        }
        return ContainsObj(obj.name);
    }

    public void Show(GameObject obj)
    {
        if (obj == null)
        {
            Show(string.Empty);
        }
        else
        {
            Show(obj.name);
        }
    }
    public void Hide(GameObject obj)
    {
        if (obj == null)
        {
            Hide(string.Empty);
        }
        else
        {
            Hide(obj.name);
        }
    }

    public void Show(string obj)
    {
        requestList.Add(obj);
        if (timePauser == null)
        {
            // Created on the first Show. Hide returns early on an empty list, so it reaches Resume
            // only after a Show has set this.
            timePauser = new TimePauser(GameObject.Find("ManagerManager"));
        }
        // Pause happens only on the change from hidden to shown, which keeps one Pause for each
        // Resume in Hide.
        if (indicator.activeSelf == false)
        {
            indicator.SetActive(true);
            timePauser.Pause();
        }
    }
    public void Hide(string obj)
    {
        if (requestList.Count <= 0) return;
        requestList.RemoveAll(res => res == obj);
        if (requestList.Count <= 0)
        {
            if (indicator.activeSelf == true)
            {
                indicator.SetActive(false);
                timePauser.Resume();
            }
        }
    }
}
