/*
 * Each frame, once the data manager has loaded everything, fills the label with production and
 * total speed. The format string comes from column 1 of a text table row.
 */
using UnityEngine;
using UnityEngine.UI;
using VelriNex;

public class HeaderView : MonoBehaviour {
	public Text uiText;

	private void Update () {
		if (DataManager.Instance == null || !DataManager.Instance.isLoadedAll) {
			return;
		}
		// From 1e21 up, a different format is used and only the short form of production is
		// passed, so the full form is dropped.
		if (DataManager.Instance.Prod >= 1e21) {
			this.uiText.text = string.Format (
				DataManager.Instance.tableSomething ["ProdOverText"] [1],
				Math.FormatFourLength (DataManager.Instance.Prod),
				Math.FormatFourLength (DataManager.Instance.sumSpeed)
			);
		} else {
			this.uiText.text = string.Format (
				DataManager.Instance.tableSomething ["ProdText"] [1],
				Math.FormatFull (DataManager.Instance.Prod),
				Math.FormatFourLength (DataManager.Instance.Prod),
				Math.FormatFourLength (DataManager.Instance.sumSpeed));
		}
	}
}
