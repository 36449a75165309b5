/*
 * Writes the value column of the status screen each frame, beside the labels drawn by
 * StatusLeftBoard.
 */
using UnityEngine;
using VelriNex;

public class StatusBoard : MonoBehaviour
{
	DataManager DM;
	TextMesh TM;

	void Start ()
	{
		DM = DataManager.Instance;
		TM = GetComponent<TextMesh> ();
	}

	void Update ()
	{
		string tm = "";
		if (Global.isTwoParamater) {
			// The blank first line lines up with the extra first label line that StatusLeftBoard
			// writes in this mode.
			tm += "\n";
			tm += "" + DM.sumprod.ToString ("N1") + "\n";
			tm += "" + DM.maxprod.ToString ("N1") + "\n";
			tm += "" + DM.firstProdTime.ToString () + "\n";
			tm += "" + DM.touchSumProd.ToString ("N1") + "\n";
			tm += "" + DM.touch.ToString ("G") + "\n";
			tm += "" + DM.enemyEncount.ToString ("G") + "\n";
			tm += "" + DM.enemyBreakOnApp.ToString ("G") + "\n";
			tm += "" + DM.enemyBreakOnBack.ToString ("G") + "\n";
			tm += "" + DM.enemyDamage.ToString ("N1") + "\n";
		} else {
			// Outside that mode, a value is written only when its label in columns 2 to 10 of the
			// StatusBoard row is non-empty; the last row shows enemyDestroy rather than
			// enemyDamage.
			if (DM.tableSomething ["StatusBoard"] [2] != "")
				tm += "" + (Math.FormatFourLength (DM.sumprod)) + "\n";
			if (DM.tableSomething ["StatusBoard"] [3] != "")
				tm += "" + Math.FormatFourLength (DM.maxprod) + "\n";
			if (DM.tableSomething ["StatusBoard"] [4] != "")
				tm += "" + DM.firstProdTime.ToString () + "\n";
			if (DM.tableSomething ["StatusBoard"] [5] != "")
				tm += "" + Math.FormatFourLength (DM.touchSumProd) + "\n";
			if (DM.tableSomething ["StatusBoard"] [6] != "")
				tm += "" + DM.touch.ToString ("G") + "\n";
			if (DM.tableSomething ["StatusBoard"] [7] != "")
				tm += "" + DM.enemyEncount.ToString ("G") + "\n";
			if (DM.tableSomething ["StatusBoard"] [8] != "")
				tm += "" + DM.enemyBreakOnApp.ToString ("G") + "\n";
			if (DM.tableSomething ["StatusBoard"] [9] != "")
				tm += "" + DM.enemyBreakOnBack.ToString ("G") + "\n";
			if (DM.tableSomething ["StatusBoard"] [10] != "")
				tm += "" + DM.enemyDestroy.ToString ("N1") + "\n";
		}
		// If Start got no TextMesh, it is fetched again and the text is set on the next frame.
		if (TM == null) {
			TM = GetComponent<TextMesh> ();
		} else {
			TM.text = tm;
		}
	}
}
