/*
 * Hidden entirely unless Global.isTwoParamater is set. Once data has loaded, the bar's X scale
 * tracks energy, e.g. 40 gives 0.4.
 */
using UnityEngine;
using VelriNex;

public class EnergyBar : MonoBehaviour {
	private DataManager DM;
	public GameObject energy;
	void Start ()
	{
		DM = DataManager.Instance;
		if (!Global.isTwoParamater) {
			gameObject.SetActive (false);
		}
	}
	
	void Update ()
	{
		if (!DM.isLoadedAll) {
			return;
		}

		float rate = DM.energy / 100f;
		energy.transform.localScale = new Vector3 (rate, 1, 1);

	}

}
