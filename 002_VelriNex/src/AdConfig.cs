/*
 * Turns a reward string into a payout: a pending one-shot action takes priority, otherwise the
 * string is parsed as an integer and sent to the server.
 */
using UnityEngine;
using System;

public class AdConfig  {

	public Action customRewardAction;

	public void DidReward(string rewardValue)
	{
		if (rewardValue == string.Empty) {
			return;
		}
		if (customRewardAction != null) {
			customRewardAction();
			// Cleared after running once, so the next reward uses the numeric path.
			customRewardAction = null;
			return;
		}

		if (rewardValue.Contains("[prod]")) {
		} else 
		{
			int v = 0;
			int.TryParse(rewardValue,out v);
			ServerManager.instance.ChipAPI("reward",v,delegate(bool res) {
			});
		}
	}

	public string GetRewardContents(string rewardValue)
	{
		if (rewardValue == string.Empty) {
			return string.Empty;
		}
		if (rewardValue.Contains("[prod]")) {
			return string.Empty;
		}
		int v = 0;
		int.TryParse(rewardValue,out v);
		return string.Empty + v;
	}
}
