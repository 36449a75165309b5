/*
 * Writes the label column of the status screen each frame from columns 2 to 10 of the StatusBoard
 * row of tableSomething.
 */
using UnityEngine;

public class StatusLeftBoard : MonoBehaviour
{
	DataManager DM;

	void Start ()
	{
		DM = DataManager.Instance;
	}

	void Update ()
	{
		if (Global.isTwoParamater) {
			string tm = "";
			// In this mode, a first line joins DM.tensei with column 1 and shifts the other labels
			// down one line to match StatusBoard's leading blank line.
			tm += DM.tensei + DM.tableSomething ["StatusBoard"] [1] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [2] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [3] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [4] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [5] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [6] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [7] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [8] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [9] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [10] + "\n";
			GetComponent<TextMesh> ().text = tm;
		} else {
			string tm = "";
			// Here every label is written, so an empty column still gives a blank line.
			tm += "" + DM.tableSomething ["StatusBoard"] [2] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [3] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [4] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [5] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [6] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [7] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [8] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [9] + "\n";
			tm += "" + DM.tableSomething ["StatusBoard"] [10] + "\n";
			GetComponent<TextMesh> ().text = tm;
		}
	}
}
