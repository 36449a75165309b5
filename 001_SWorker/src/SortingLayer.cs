/*
 * Copies sortinglayer into the MeshRenderer's sortingOrder whenever the editor validates the
 * value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour {
	[SerializeField]
	 public int sortinglayer = 0;

    void OnValidate() {
		gameObject.GetComponent<MeshRenderer>().sortingOrder = sortinglayer;
	}
}
