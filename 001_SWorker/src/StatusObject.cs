/*
 * Animates the stage sprite by how many auto-production entries have a value of zero or less. Init
 * waits for the data and for a Stage/Stage object, then counts those entries into openProd. Update
 * plays a sound when the count changes and swaps between two frames every half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusObject : SMonoBehaviour<StatusObject>
{
	private DataManager DM;
	private ServerManager SM;
	private SoundManager Sm;
	private SpriteSetting stageSS;
	private SpriteRenderer sr;
	public int openProd;
	public bool isUpdate;
	public List<string> key;
	public GameObject Stage;
	public string path;
	float timer = 0;
	float animTimer = 0;
	int animCnt = 0;
	int oldNum = 0;

	void Start ()
	{
		DM = DataManager.Instance;
		SM = ServerManager.Instance;
		Sm = SoundManager.Instance;
		StartCoroutine(Init());
	}

	IEnumerator Init ()
	{
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(0.1f);
		}
		while(GameObject.Find("Stage/Stage") == null){
			yield return new WaitForSeconds(0.1f);
		}
		Stage = GameObject.Find("Stage/Stage");
		sr = Stage.GetComponent<SpriteRenderer>();
		key = new List<string>();
		foreach(var p in DM.tableCharaStatus){
			key.Add(p.Key);
		}
		// Renames this object to the chara status key at index charaLevel.
		name = key[DM.charaLevel];
		foreach(var p in DM.autoprodStatus){
			if(p.Value <= 0){
				openProd ++;
			}
		}
		// Called before isUpdate is set, so the starting count makes no sound.
		ChangeSprite();
		isUpdate = true;
	}

	void Update ()
	{
		if(!isUpdate)return;
		if(ChangeSprite()){
			Sm.PlaySE(6);
		}
		animTimer += Time.deltaTime;
		if(animTimer > 0.5f){
			animTimer = 0;
			animCnt ++;		
			if(animCnt > 2){
				animCnt = 1;
			}else if(animCnt <= 0){
				animCnt = 1;
			}
			// animCnt cycles 1, 2, 1, 2; with openProd 3 the frames are stage3_1 and stage3_2.
			sr.sprite =  Resources.Load<Sprite>(string.Format("ProdScene/Stage/DataFile/stage{0}_{1}", oldNum, animCnt));
		}
	}

	bool ChangeSprite(){
		if(oldNum != StatusObject.Instance.openProd){
			oldNum = StatusObject.Instance.openProd;
			return true;
		}else{
			return false;
		}
	}

	public void AutoProd(int loop){
	}
}
