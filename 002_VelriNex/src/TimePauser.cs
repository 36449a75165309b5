/*
 * Pause disables each enabled behaviour under target and remembers it. Resume re-enables only
 * those, so behaviours that were off before Pause stay off. Objects destroyed in between are
 * skipped.
 */
using UnityEngine;
using System.Collections.Generic;

// target とその子の MonoBehaviour を止める(enabled = false)/戻す.
// インジケータを出させた本人(IndicatorManager に名前が載っているもの)は止めない:
// それが仕事を終えてインジケータを消すので, 止めると二度と消えなくなる.
public class TimePauser {
	GameObject target;
	List<MonoBehaviour> paused = new List<MonoBehaviour> ();

	public TimePauser(GameObject target) {
		this.target = target;
	}

	public void Pause() {
		foreach (MonoBehaviour mb in target.GetComponentsInChildren<MonoBehaviour> ()) {
			if (!mb.enabled || IndicatorManager.instance.ContainsObj (mb.gameObject)) {
				continue;
			}
			mb.enabled = false;
			paused.Add (mb);
		}
	}

	public void Resume() {
		foreach (MonoBehaviour mb in paused) {
			if (mb != null) {
				mb.enabled = true;
			}
		}
		paused.Clear ();
	}
}
