/*
 * Shows a tutorial dialog for step num when isDialog is set, grants the Prod in column 3 of its
 * Explain row (0 if it does not parse), and chains to step nextNum. Steps 13 and 19 wait for the
 * dialog to be submitted. Their callback only raises isDelayDialog, and Update makes the
 * ExplainManager call on a later frame.
 */
using UnityEngine;

public class Explain : MonoBehaviour {

    DialogManager dialog;
    public int num;
    public int nextNum;
    public bool isDialog;
    CommonSetting CS;
    public float topY;
    public float bottomY;

    bool isUpdate;
    bool isDelayDialog = false;
    bool isUp = true;
    string delayTitle = string.Empty;
    string delayMsg = string.Empty;

    // Use this for initialization
    void Start () {
        dialog = DialogManager.instance;

        if (isDialog) {
            string title = DataManager.Instance.tableSomething ["Explain" + num] [1];
            string msg = DataManager.Instance.tableSomething ["Explain" + num] [2];

			//受信時の時間差対策
            if(nextNum == 13 || nextNum == 19){
	            dialog.ShowSubmitDialog (title, msg, (bool b) => {
					isDelayDialog = true;
	            });
			}else{
	            dialog.ShowSubmitDialog (title, msg, (bool b) => {
	            });			
			}

			double getProd = 0;
			double.TryParse(DataManager.Instance.tableSomething ["Explain" + num][3], out getProd);
			DataManager.Instance.SetAddProd(getProd);

			if (nextNum != 13 && nextNum != 19) {
                ExplainManager.Instance.Explain(nextNum);
			}
        }
    }
    void Update() {
        if (isDelayDialog) {
			isDelayDialog = false;
            ExplainManager.Instance.Explain(nextNum);
        }
    }
}
