/*
 * At Start, puts one string and one sorting order on its own TextMesh and on every direct child's
 * TextMesh, so the stacked copies match. Each child needs both a TextMesh and a MeshRenderer.
 */
using UnityEngine;

public class TextOutLine : MonoBehaviour {
    
    [SerializeField]
    public string text = string.Empty;
    public int m_sortingOrder = 3;

	// Use this for initialization
	void Start () {
        

        this.GetComponent<MeshRenderer>().sortingOrder = m_sortingOrder;
        this.GetComponent<TextMesh>().text = text;

        foreach(Transform child in this.transform){
            child.GetComponent<TextMesh>().text = text;
            child.GetComponent<MeshRenderer>().sortingOrder = m_sortingOrder;
        }
	}
}
