/*
 * Holds a public string-to-string map and a string array; Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoProdContents : MonoBehaviour {

    public Dictionary<string, string> kvs;
    public string[] vals;

    // Use this for initialization
    void Start () {
    }
}
