/*
 * Shows this object's renderer only while EnemyManager reports an enemy as appearing, checked
 * every frame.
 */
using UnityEngine;

public class EnemyMark : MonoBehaviour {
	private EnemyManager EM;

	void Start ()
	{
		EM = EnemyManager.Instance;
		}
		
	void Update ()
	{
		if (EM.isAppear) {
			GetComponent<Renderer> ().enabled = true;
		} else {
			GetComponent<Renderer> ().enabled = false;
		}
	}
}
