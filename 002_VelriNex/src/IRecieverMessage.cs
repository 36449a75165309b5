/*
 * Each component on a button's receiver that implements this gets the same call.
 */
using UnityEngine;

// SpriteButton から呼ばれる受け手.
public interface IRecieverMessage {
	void OnRecieve(string callFuncName, GameObject sender, string param);
}
