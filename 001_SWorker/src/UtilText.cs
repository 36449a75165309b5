/*
 * At Start, shows one cell of DataManager's tableSomething, picked by rowKey and columnNum, in its
 * TextMesh. A missing row or a column past the end leaves the text as it was.
 */
using UnityEngine;

public class UtilText : MonoBehaviour {

    public int columnNum;
    public string rowKey = string.Empty;

    // Use this for initialization
    void Start () {
        TextMesh tm = this.GetComponent<TextMesh>();
        if(DataManager.Instance.tableSomething.ContainsKey(rowKey)
        && columnNum < DataManager.Instance.tableSomething[rowKey].Length){
            tm.text = DataManager.Instance.tableSomething[rowKey][columnNum];
        }
    }
}
