/*
 * Survives scene loads. OnClose hides the interstitial and then deactivates this object rather
 * than destroying it.
 */
using UnityEngine;

public class AMoAdIndicatorController : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnClose()
    {
        AdManager.ins.HideInterstitial();
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {

    }
}
