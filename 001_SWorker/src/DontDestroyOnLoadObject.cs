/*
 * Marks its GameObject in Awake so it survives scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoadObject : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
