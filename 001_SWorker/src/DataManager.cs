/*
 * Holds the game's play state and moves it between memory, the Memorizer key store and CSV tables
 * downloaded at start. The state covers current and total GP, energy, boost, per-product counts
 * and timers, item, weapon and achievement progress, and a short enemy log. Awake reads the plain
 * values at once. Init then waits for ServerManager, downloads and parses eight tables, fills the
 * per-table dictionaries from saved data or defaults, and only then sets isLoadedAll. In the Main
 * scene, Update runs each product's timer, gathers finished yields into stackProd and passes them
 * to SetAddProd, then advances item states in CheckAnnotaion; SaveSaveData writes per-product and
 * per-item values back as lists in table order.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Other scripts reach the shared instance through DataManager.Instance, as the result popup code
/// below does. The object survives scene loads because Awake marks it DontDestroyOnLoad.
/// </summary>
public class DataManager : SMonoBehaviour<DataManager> {
	/// <summary>
	/// Set once, at the end of the loading steps in Init after tables and images are in. Update,
	/// the Prod getter and OnApplicationQuit all check it, and Inited lets other coroutines wait
	/// for it.
	/// </summary>
	public bool isLoadedAll;//すべてのデータがロードされたらtrue
    private ServerManager SM;
	private const double DEFAULT_PROD = 0;//0 GP
	private const double DEFAULT_SPEED = 0;//0 GP/s
	private const double DEFAULT_BOOST = 0;//0 s
	private const double DEFAULT_BOOSTX = 0;//0 倍
	private const double DEFAULT_SUMPROD = 0.0;//0 GP
	private const double DEFAULT_MAXPROD = 0.0;//0 GP
	private const float DEFAULT_ENERGY = 100f;
	/// <summary>
	/// Marks that no first-GP time has been recorded yet. SetAddProd compares against this exact
	/// string to decide whether to fetch the time.
	/// </summary>
	private const string DEFAULT_FIRSTPROD_TIME = "****/**/** **:**:**";
	private const double DEFAULT_TOUCH_SUMPROD = 0;
	private const double DEFAULT_TOUCH = 0;
	private const double DEFAULT_ENEMYENCOUNT = 0;
	private const double DEFAULT_ENEMYBREAK_ON_APP = 0;
	private const double DEFAULT_ENEMYBREAK_ON_BACK = 0;
	private const float DEFAULT_ENEMYDAMAGE = 0;
	private const double DEFAULT_ENEMYDESTROY = 0;
	private const int DEFAULT_TENSEI = 1;
	private const int DEFAULT_STOCK_BOOST_NUM = 0;
	private const double DEFAULT_ONPAUSETIME = 0;
	private const double DEFAULT_ONRESUMETIME = 0;
	private const string DEFAULT_ISQUITONBACK = "false";
	private const int DEFAULT_CHARALEVEL = 0;
	private const int DEFAULT_TOUCHLEVEL = 0;
	private const string DEFAULT_TOUCHPROD = "touchProd0";
	private const string DEFAULT_ISENDDIALOG = "false";
	
	//保存キー
	private const string KEY_PROD          = "prod";
	private const string KEY_SPEED         = "speed";
	private const string KEY_BOOST         = "boost";
	private const string KEY_BOOSTX        = "boostX";
	private const string KEY_TOUCHPROD     = "touchprodName";
	private const string KEY_ENEMYLOG			 = "enemylog";
	private const string KEY_ENEMYLOGSTATUS= "enemylogStatus";
	private const string KEY_ENEMYLOGDAMAGE= "enemylogDamage";
	private const string KEY_ENEMYLOGDESTROY= "enemylogDestroy";
	private const string KEY_ENERGY        = "energy";
	private const string KEY_TENSEI        = "tensei";
	private const string KEY_ONPAUSETIME   = "onPauseTime";
	private const string KEY_ONRESUMETIME  = "onResumeTime";
	private const string KEY_ISQUITBACK    = "isQuitBack";
	private const string KEY_CHARALEVEL    = "charaLevel";
	private const string KEY_TOUCHLEVEL    = "touchLevel";

	private const string KEY_AUTOPRODSTATUS    = "AutoProdStatus";//OLD
	private const string KEY_AUTOPRODNUM       = "AutoProdNum";
	private const string KEY_AUTOPRODSPEED     = "AutoProdSpeed";
	private const string KEY_AUTOPRODTIMER     = "AutoProdTimer";
	private const string KEY_AUTOPRODTIME      = "AutoProdTime";
	private const string KEY_AUTOPRODAUTO      = "AutoProdAuto";
	private const string KEY_AUTOPRODLVREWARD  = "AutoProdLvReward";
	private const string KEY_ITEMSTATUS    = "ItemStatus";//OLD
	private const string KEY_ITEMNUM       = "ItemNum";
	private const string KEY_ITEMANNOTATION = "ItemAnnotation";

	private const string KEY_WEAPONSTATUS = "WeaponStatus";//OLD
	private const string KEY_WEAPONNUM = "WeaponNum";
	private const string KEY_WEAPONLIMIT = "WeaponLimit";
	private const string KEY_SUMPROD = "SUMPROD";
	private const string KEY_MAXPROD = "MAXPROD";
	private const string KEY_FIRSTPROD_TIME = "FIRSTPROD_TIME";
	private const string KEY_TOUCH_SUMPROD = "TOUCH_SUMPROD";
	private const string KEY_TOUCH = "TOUCH";
	private const string KEY_ENEMYENCOUNT = "ENEMYENCOUNT";
	private const string KEY_ENEMYBREAK_ON_APP = "ENEMYBREAK_ON_APP";
	private const string KEY_ENEMYBREAK_ON_BACK = "ENEMYBREAK_ON_BACK";
	private const string KEY_ENEMYDAMAGE = "ENEMYDAMAGE";
	private const string KEY_ENEMYDESTROY = "ENEMYDESTROY";
	private const string KEY_ACHIEVEMENT = "ACHIEVEMENT";
	private const string KEY_STOCK_BOOST_NUM = "STOCK_BOOST_NUM";
	private const string KEY_END_DIALOG = "END_DIALOG";

	//セーブ対象
	public double boost;//ブーストをかけられる残り時間(s)
	public double boostX;//各自GPが増加する際の倍率。
	public double sumprod;//ゲーム開始からの総GP
	public double maxprod;//最大保持GP
	public float energy;//プレイヤーの残り体力
	public string firstProdTime;//初GP獲得時間
	public double touchSumProd;//タップによるGP純獲得量
	public double touch;//タップ回数
	public double enemyEncount;//敵が出現した回数
	public double enemyBreakOnApp;//アプリ起動中に破壊した敵の数
	public double enemyBreakOnBack;//バックグラウンド中又はアプリ起動してない状態で破壊した敵の数
	public float enemyDamage;//プレイヤーが敵からもらったダメージ
	public double enemyDestroy;//プレイヤーが敵から奪われた総GP
	public int stockBoostNum;//獲得したまま使用していないタメポの数
	public double onResumeTime;//アプリ起動時のデバイスの再生時間
	public double onPauseTime;//アプリ終了時のデバイスの再生時間
	/// <summary>
	/// Only the strings true and false are written. Init treats true as a quit while in background
	/// and sets it back to false afterwards.
	/// </summary>
	public string isQuitBack;//バックグラウンドにいた時に落ちたかどうか（bool型は""で保存できないのでstring型）
	public int charaLevel;//キャラクターLv
	public int touchLevel;//タップ/スワイプLv
	public int tensei;//プレイヤーの転生回数
	public bool isDead = false;//プレイヤーが死にそうかどうか
	public int tableProdNum;//tableProdの列数
	public int tableItemNum;//tableItemnの列数
	public int tableAchivementNum;//tableAchievementnの列数
	/// <summary>
	/// Uses the same true/false string convention. Once it is true, SetAddProd never shows the end
	/// dialog again.
	/// </summary>
	public string isEndDialog;//エンディングになったら流すダイアログが流れたかどうか

	//未保存だが、プレイデータとして利用
	public double endProd;//エンディングになるGP数ゲームの仕様上クリアは無いが、ダイアログの為に用意。
	private float timer;//敵からの攻撃用タイマー(s)
	private double stackProd = 0;//溜まっているのGP（つまり時間差でGPを増加させる分）
	public readonly float damage;//敵からの攻撃のダメージ量
	private float stackDamage = 0;//敵からの攻撃による体力の変動。０で固定
	/// <summary>
	/// Whole seconds counted by Update while the Main scene runs with no filter. OnApplicationQuit
	/// adds this to onResumeTime to get onPauseTime.
	/// </summary>
	public double OnAppTime = 0;
	private float onAppTimer = 0;


	//停止中もデータを保持しているがプレイデータのみに利用。+=、-=、=で記入はできない。
	private double prod;//現在のGP
	/// <summary>
	/// Reads made before isLoadedAll log an error and return 0 instead of a half-loaded value;
	/// writes always go through. Code inside this class reads the prod field directly.
	/// </summary>
	public double Prod{
		get{ 
			if(isLoadedAll){ return prod; }
			Debug.LogError("isLoadedAll = false"); 
			return DEFAULT_PROD;
		}
		set{ prod = value; }
	}

	/// <summary>
	/// Rebuilt from zero every frame in Update as the sum of the yields whose timers finished in
	/// that frame. It is a per-frame amount, not a steady rate; sumSpeed holds the per-second
	/// estimate.
	/// </summary>
	private double speed;//現在のGP/s
	public double Speed{
		get{ return speed; }
		set{ speed = value; }
	}

	/// <summary>
	/// Estimated GP per second over all products that are not manual, with the boost factor
	/// included. Recomputed from zero each frame.
	/// </summary>
	public double sumSpeed;

	private string touchprodName = DEFAULT_TOUCHPROD;
	public string TouchprodName{
		get{ return touchprodName; }
		set{ touchprodName = value; }
	}

	/// <summary>
	/// The per-product dictionaries below are keyed by tableProd row keys and filled by
	/// LoadTableProd. Update and SaveSaveData index them with every such key, so each needs an
	/// entry for every row.
	/// </summary>
	public Dictionary<string, int> autoprodStatus = new Dictionary<string, int> {};//AutoProdの状態
	public Dictionary<string, int> AutoprodStatus{ get{ return autoprodStatus; } }

	public Dictionary<string, int> autoprodNum = new Dictionary<string, int> {};//AutoProdの子の数
	public Dictionary<string, int> AutoprodNum{ get{ return autoprodNum; } }

	/// <summary>
	/// Multiplier used in each cycle's yield. With no save, AutoProd0 starts at table column 5 and
	/// every other product at 1.
	/// </summary>
	public Dictionary<string, double> autoprodSpeed = new Dictionary<string, double>{};//autoProd0から何回掛け合わせたものか
	public Dictionary<string, double> AutoprodSpeed{ get{ return autoprodSpeed; } }

	/// <summary>
	/// Seconds left in the current cycle, where zero means idle. TouchAddProd starts it for manual
	/// products; Update counts it down and reloads it for automatic ones.
	/// </summary>
	public Dictionary<string, double> autoprodTimer = new Dictionary<string, double> {};//AutoProdタイマー
	public Dictionary<string, double> AutoProdTimer{ get{ return autoprodTimer; } }

	public Dictionary<string, double> autoprodTime = new Dictionary<string, double>{};//AutoProdを動かすのにいるタイム
	public Dictionary<string, double> AutoProdTime{ get{ return autoprodTime; } }

	/// <summary>
	/// Zero marks a manual product, whose timer stops at the end of a cycle; any other value makes
	/// Update restart the timer. TouchAddProd refuses only the value 1.
	/// </summary>
	public Dictionary<string, double> autoprodAuto = new Dictionary<string, double>{};//オートプロデュースが自動か半自動か手動か
	public Dictionary<string, double> AutoProdAuto{ get{ return autoprodAuto; } }

	/// <summary>
	/// Yield multiplier. It starts at 1 on load, and CheckLvReward sets it to the prodUP of the
	/// highest reward level reached.
	/// </summary>
	public Dictionary<string, double> autoprodLvReward = new Dictionary<string, double>{};//生成力にかかる倍率（2以上が望ましい）
	public Dictionary<string, double> AutoProdLvReward{ get{ return autoprodLvReward; } }

	/// <summary>
	/// One plus the number of reward rows the product has reached, recomputed by CheckLvReward.
	/// </summary>
	public Dictionary<string, int> autoprodEvo = new Dictionary<string, int> {};
	/// <summary>
	/// Cycle-time multiplier that CheckLvReward sets from timeUP. Update and TouchAddProd multiply
	/// autoprodTime by it, so 0.5 halves the wait.
	/// </summary>
	public Dictionary<string, double> autoprodTimeLvReward = new Dictionary<string, double>{};//300m,500mは0.5倍
	public Dictionary<string, double> AutoProdTimeLvReward{ get{ return autoprodTimeLvReward; } }

	/// <summary>
	/// Together with the next dictionary, holds the level of the best reward reached and the lowest
	/// level not yet reached. CheckLvReward leaves an entry as it was when no row falls on its
	/// side.
	/// </summary>
	public Dictionary<string, int> autoprodPrevLvReward = new Dictionary<string, int> {};//現在の報酬倍率をもたらす数
	public Dictionary<string, int> AutoProdPrevLvReward{ get{ return autoprodPrevLvReward; } }

	public Dictionary<string, int> autoprodNextLvReward = new Dictionary<string, int> {};//次の報酬倍率をもたらす数
	public Dictionary<string, int> AutoProdNextLvReward{ get{ return autoprodNextLvReward; } }

	/// <summary>
	/// Parsed CSV tables keyed by column 0. Each value is the whole row split on commas, so index 0
	/// repeats the key.
	/// </summary>
	public Dictionary<string, string[]> tableAchievement;
	public Dictionary<string, string[]> tableProd;
	public Dictionary<string, string[]> tableEnemy;
	public Dictionary<string, string[]> tableItem;
	public Dictionary<string, string[]> tableWeapon;

	//武器関係
	public Dictionary<string, int> weaponStatus = new Dictionary<string, int>{};//Weaponの状態
	public Dictionary<string, int> WeaponStatus{ get{ return weaponStatus; } }

	public Dictionary<string, int> weaponNum = new Dictionary<string, int>{};//Weaponの子の数
	public Dictionary<string, int> WeaponNum{ get{ return weaponNum; } }

	public Dictionary<string, int> weaponLimit = new Dictionary<string, int>{};//Weaponの使用制限
	public Dictionary<string, int> WeaponLimit{ get{ return weaponLimit; } }

	/// <summary>
	/// A value of -1 means CheckAnnotaion takes the starting status from table column 2.
	/// Transitions move status from 3 to 2 to 1, and from 4 to 0.
	/// </summary>
	public Dictionary<string, int> itemStatus = new Dictionary<string, int>{};//Ｈｅｌｐが見れるかどうか
	public Dictionary<string, int> ItemStatus{ get{ return itemStatus; } }

	public Dictionary<string, int> itemNum = new Dictionary<string, int>{};//何個買ったのか
	public Dictionary<string, int> ItemNum{ get{ return itemNum; } }

	/// <summary>
	/// Holds true or false per item key, stored as 1 and 0 in save data. Any true entry sets
	/// Global.isAnnotation in CheckAnnotaion.
	/// </summary>
	public Dictionary<string, string> itemAnnotation = new Dictionary<string, string>{};

	/// <summary>
	/// Holds 1 for unlocked and 0 for locked per tableAchievement key. Saved as one digit per row
	/// with no separators.
	/// </summary>
	public Dictionary<string, int> achievement = new Dictionary<string, int> {};

	/// <summary>
	/// One row of the reward table. Once autoprodNum[key] reaches lv, prodUP and timeUP replace the
	/// product's yield and time multipliers.
	/// </summary>
	public struct LvRewardData{
		public string key;//どれにかかるのか
		public int lv;//どれくらいで到達できるか
		public double prodUP, timeUP;//ランクアップアイテムを買うと得られるボーナス
	}
	/// <summary>
	/// Kept in CSV order; CheckLvReward scans the whole list for each product.
	/// </summary>
	public List<LvRewardData> tableLvReward = new List<LvRewardData>();
	/// <summary>
	/// Download order matters because LoadTable parses loadtext by index. Entry 0 must stay the
	/// product table, 6 the table read as tableSomething, and 7 the reward table.
	/// </summary>
	private string[] tableName = {"/CSVAndroid/tableProd.csv", "/CSVAndroid/tableItem.csv", "/CSVAndroid/tableWeapon.csv", "/CSVAndroid/tableEnemy.csv", "/CSVAndroid/tableAchievement.csv", "/CSVAndroid/tableCharaStatus.csv", "/CSVAndroid/tableSomething.csv", "/CSVAndroid/tableProdLvReward.csv"};

	//区別
	public enum TABLE_ITEM_TYPE{
		TOUCHPROD = 1,
		AUTOPROD_UP = 3,
		STORY = 6,
		MANAGER = 7,
	}

	/// <summary>
	/// Enemy statistics counters, each written by SaveSaveData.
	/// </summary>
	public void CountEncountEnemy(){	enemyEncount++;	}
	public void BreakEnemyOnApp(){	enemyBreakOnApp++;}
	public void BreakEnemyOnBack(){	enemyBreakOnBack++;}

	//初GP獲得時間を取得--------------------------
	private IEnumerator SetFirstProdTime(){
		WWW www = new WWW(VelriNex.Server.AMS_TIMEFORMAT);
		yield return www;
		firstProdTime = www.text;
	}

	/// <summary>
	/// Starts one manual cycle for the touched product. The GP itself arrives later, when Update
	/// sees the timer run out; value only feeds the tap statistics.
	/// </summary>
	public void TouchAddProd(double value, string touchedProdName){
		// Ignored while a cycle is running or when the product's auto mode is exactly 1. An
		// unknown product key throws KeyNotFoundException.
		if(autoprodTimer[touchedProdName] > 0 || autoprodAuto[touchedProdName] == 1) return;
		Debug.Log("TouchProdName:" + touchedProdName);
		// Uses the level-reward time factor when one exists. For example, a 10 s base with factor
		// 0.5 gives a 5 s cycle.
		if(autoprodTimeLvReward.ContainsKey(touchedProdName))
			autoprodTimer[touchedProdName] = autoprodTime[touchedProdName] * autoprodTimeLvReward[touchedProdName];
		else
			autoprodTimer[touchedProdName] = autoprodTime[touchedProdName];
		// The saved earlier values guard the counters: if an addition leaves a total lower, as a
		// negative value would, the old total is put back. So touchSumProd can only grow.
		var preTouch = touch;
		var preTouchSumProd = touchSumProd;
		touch++;
		if(touch < preTouch){ touch = preTouch;}
		ReviewManager.instance.CheckPoint_Tap( touch );
		touchSumProd += value;
		if(touchSumProd < preTouchSumProd){ touchSumProd = preTouchSumProd; }
	}

	/// <summary>
	/// Adds earned GP to the current and lifetime totals. A negative value leaves both unchanged
	/// because of the restore checks, so subtraction has to go through SetSubProd.
	/// </summary>
	public void SetAddProd(double value){
		var preProd = prod;
		var preSumprod = sumprod;
		sumprod  += value;
		if(sumprod < preSumprod){ sumprod = preSumprod; }
		if(AppAnalyticsManager.instance != null){
			AppAnalyticsManager.instance.total_prod = sumprod;
		}
		
		prod += value;
		if(prod < preProd){ prod = preProd; }
		// Fires once: isEndDialog becomes true and is saved right away, so the dialog does not
		// return after a restart. Title and text come from columns 1 and 2 of the EndDialog row,
		// and the callback does nothing.
		if( prod > endProd && isEndDialog == "false" ){
			DialogManager.instance
				.ShowSubmitDialog(
					tableSomething["EndDialog"][1],
					tableSomething["EndDialog"][2],
					b => { return; }
				);
			isEndDialog = "true";
			Global.isAnnotation = true;
			itemAnnotation["story1"] = "true";
			SaveSaveData();
		}
		// maxprod tracks the highest prod ever held and is checked after every addition.
		if(maxprod < prod){ maxprod = prod; }
		// firstProdTime keeps the placeholder until the request returns, so each call before then
		// starts another request.
		if(firstProdTime == DEFAULT_FIRSTPROD_TIME) StartCoroutine( SetFirstProdTime() );
	}

	/// <summary>
	/// Adds energy, ignoring negative amounts, and caps the result at DEFAULT_ENERGY. For example,
	/// 95 plus 10 gives 100.
	/// </summary>
	public void SetAddEnergy(float value){
		var preEnergy = energy;
		energy += value;
		if(energy < preEnergy){ energy = preEnergy; }
		if(energy > DEFAULT_ENERGY){ energy = DEFAULT_ENERGY; }
	}
	
	/// <summary>
	/// Removes GP and floors the result at 0, so 30 minus 50 leaves 0. Calls with isEnemy true
	/// return before changing anything.
	/// </summary>
	public void SetSubProd(double value, bool isEnemy = false){
		if(isEnemy){
			return;
		}
		prod  -= value;
		if(prod  < 0){ prod  = 0.0; }
		if(isEnemy){ enemyDestroy += value; }
	}

	/// <summary>
	/// Does nothing unless Global.isTwoParamater is set. A negative value is undone by the restore
	/// check, so energy can only fall here.
	/// </summary>
	public void SetSubEnergy(float value, bool isEnemy = false){
		//オリジナルでは、体力が減らないため
		if(Global.isTwoParamater == false){ return; }

		var preEnergy = energy;
		energy -= value;
		if(energy > preEnergy){ energy = preEnergy; }
		// isDead keeps ReStart from running again while the player is already marked dead.
		if(energy <= 0 && isDead == false){
			ReStart();
		}
		// The enemy damage total grows even when the hit takes energy below zero.
		if(isEnemy){ enemyDamage += value; }
	}
	
	// Update is called once per frame
	void Update() {
		// Only the Main scene moves play forward. An open filter pauses everything, OnAppTime
		// included.
		if(Application.loadedLevelName != "Main"){ return; }
		if(FilterManager.Instance != null && FilterManager.Instance.filter != null){ return; }

		// Counts one second each time the accumulator passes 1.0, then resets it to 0, dropping
		// the part above one second. For example, 1.03 s counts as 1 and 0.03 s is lost.
		onAppTimer += Time.deltaTime;
		if(onAppTimer > 1.0f){
			OnAppTime ++;
			onAppTimer = 0;
		}
		// Uptime counting runs before the tables load; production and damage wait for isLoadedAll.
		if(isLoadedAll == false){ return; }

		//プレイヤーの残り体力が０になったら再起動する
		if(energy <= 0){ ReStart(); }
		//死にそうだったらゲームを動かさない。
		if(isDead){ return; }
		//ブーストをかけられていたら、ブーストの残り時間を‐
		if(boost > 0){ boost -= Time.deltaTime; }

		//-----------------一秒ごとに-----------------
		// プレイヤーにダメージを与える
		timer += Time.deltaTime;
		// Once per second: adds the readonly damage to stackDamage and hands sumprod to AdManager
		// for the total-prod interstitial.
		if(timer > 1.0f){
			stackDamage += damage;

			timer = 0.0f;
			// The handler is attached only while the event is empty, so one popup handler exists
			// at a time rather than one per second.
			if(AdManager.ins.OnShowTotalProdInter == null){
				AdManager.ins.OnShowTotalProdInter += new System.Action(
					() =>
					{
						double totalProd = AdManager.ins.GetTotalProdAfterShowInter();
						
						if(totalProd < double.MaxValue){
							if(AppAnalyticsManager.instance != null){
								AppAnalyticsManager.instance.result_cnt ++;
							}
							GameObject popupObject = Instantiate(Resources.Load("Prefab/ResultPopup")) as GameObject;
							popupObject.name = "ResultPopup";
							ResultPopup resultPopup = popupObject.GetComponent<ResultPopup>();

							// Totals of at least 10^12 use format column 1 with one number;
							// smaller totals use column 3 with two formatted numbers. Column 2
							// becomes the popup body.
							if(totalProd >= 1000000000000){
								resultPopup.uiText_Title.text = string.Format(
									DataManager.Instance.tableSomething["ResultPopup"][1],
									VelriNex.Math.FormatFourLength(totalProd)
								);
							}else{
								resultPopup.uiText_Title.text = string.Format(
									DataManager.Instance.tableSomething["ResultPopup"][3],
									VelriNex.Math.FormatFull(totalProd, 1000000000000),
									VelriNex.Math.FormatFourLength(totalProd)
								);
							}
							resultPopup.uiText_Disp.text = DataManager.Instance.tableSomething["ResultPopup"][2];
						}
					}
				);
			}
			AdManager.ins.ShowTotalProdInter(sumprod);

		}
		
		//-------------------------------------------

		double prodInit = 0;
		// One product's yield for this frame; the prod field changes only through SetAddProd.
		double cycleProd = 0;
		double productSpeed = 0;
		double exSpeedRate = 1;
		int buyReach = 0;
		// Keys are copied first because the loop assigns autoprodTimer[key]. Setting values while
		// enumerating the dictionary's own key collection can invalidate the enumerator.
		string[] keys = new string[autoprodTimer.Keys.Count];
		
		autoprodTimer.Keys.CopyTo( keys, 0 );
		speed = 0;
		sumSpeed = 0;

		foreach( var key in keys ){
			// Column 6 of the product row is the base yield. If it fails to parse, TryParse leaves
			// 0 and the product yields nothing.
			double.TryParse( TableProdAt( key )[6], out prodInit );
			productSpeed = autoprodSpeed[key];
			
			// The binds debug_<key>_buy_cnt and debug_<key>_ex_speed_rate add a yield factor once
			// the owned count reaches the threshold. If the count fails to parse, the rate stays
			// 1. If the rate fails to parse, TryParse sets it to 0 and the product yields nothing.
			buyReach = 0;
			exSpeedRate = 1;
			//購入数が（debug_buy_cnt）を満たしているか
			if( 
				int.TryParse( VelriNex.Server.GetBind( "debug_" + key + "_buy_cnt", 0 ), out buyReach )
				&& autoprodNum[key] >= buyReach
			){ 
				//（debug_ex_speed_rate）倍にする
				double.TryParse( VelriNex.Server.GetBind( "debug_" + key + "_ex_speed_rate", 0 ), out exSpeedRate );
			}

			// Yield of one finished cycle. For example, base 5, speed 2, 3 owned, rate 1 and
			// reward 2 give 5 times 2 times 3 times 1 times 2, which is 60 GP.
			cycleProd = prodInit * productSpeed * autoprodNum[key] * exSpeedRate * autoprodLvReward[key];
			// Cycle length after the level reward, so 10 s times 0.5 is 5 s. This lookup has no
			// ContainsKey guard, so LoadTableLvReward must already have run for every product.
			double time = autoprodTime[key] * autoprodTimeLvReward[key] ;
			if(AutoProdAuto[key] != 0){
				// The theoretical rate per second for products that are not manual. The timer below
				// runs faster by the reward-video factor, so the rate grows by it.
				sumSpeed += cycleProd / ( time / VelriNex.App.rewardVideoBoostUP );
			}
				
			// Timers count down faster by rewardVideoBoostUP. With the 60 GP, 5 s example and a
			// factor of 2, the cycle ends after 2.5 s and sumSpeed gains 60 / 2.5 = 24 GP/s.
			if(autoprodTimer[key] > 0){
				autoprodTimer[key] -= Time.deltaTime * VelriNex.App.rewardVideoBoostUP;
				// When the timer runs out, a manual product stops at 0 and shows a popup of its
				// yield. An automatic one reloads the full cycle time, discarding the overshoot
				// below zero. Either way the yield is added once, times boostX while boost lasts.
				if(autoprodTimer[key] <= 0){
					if(AutoProdAuto[key] == 0){
						autoprodTimer[key] = 0;
						CreateNumberPopup(cycleProd);
					}else{
						autoprodTimer[key] = time;
					}
					speed += cycleProd;
					stackProd += cycleProd * (boost > 0?boostX:1);
				}
			}
		}
		// Boost applies to the estimate the same way it applies to real yields, so 24 GP/s with
		// boostX 3 shows 72.
		sumSpeed *= boost > 0 ? boostX : 1;

		//------------------GPが１増えるまで足し続けた後-----------------
		if(stackProd > 0){
			// stackProd is emptied into SetAddProd in one call per frame. So prod, sumprod,
			// maxprod and the end-dialog check all see the whole frame's yield together.
			double calcProd = stackProd;//ボタンを１秒間に１回押したのと同じ効果
			SetAddProd(calcProd);
			stackProd -= calcProd;
		}

		// Item states advance on every loaded frame after production, so the conditions on
		// autoprodNum and touch use this frame's values.
		CheckAnnotaion();

	}

	/// <summary>
	/// Spawns green floating text of a plus sign and the amount, placed up and to the right of this
	/// object with a small random horizontal jitter. The template object gets its data through an
	/// Init message.
	/// </summary>
	public void CreateNumberPopup(double dispNum){
		VelriNex.TextData textData			= new VelriNex.TextData();
		textData.color				= Color.green;
		textData.pos				= new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f,0.1f) + 0.5f, transform.position.y + 0.5f, transform.position.z);
		textData.mes				= "+" + VelriNex.Math.FormatFourLength( dispNum );
		GameObject dTextTemplate	= VelriNex.Util.CreateGameObject(
			"Lib/EnemyManager/DamageTemplate",
			"DamageTemplate",
			transform
		);
		dTextTemplate.SendMessage("Init", textData);

	}

	/// <summary>
	/// Walks every item row and moves statuses forward when their conditions hold. A changed status
	/// is written to itemStatus, while an item still at -1 is judged by its column 2 default
	/// without being stored. Column 7 holds the threshold and column 8 the key of a prerequisite
	/// item.
	/// </summary>
	private void CheckAnnotaion(){
		foreach(var tableItems in tableItem){
			int type	= int.Parse(tableItems.Value[1]);
			int status	= itemStatus[tableItems.Key] == -1 ? int.Parse(tableItems.Value[2]) : itemStatus[tableItems.Key];
			// Any item already flagged raises Global.isAnnotation again every frame. Clearing that
			// flag elsewhere lasts only until the next Update while some item stays true.
			if(itemAnnotation[tableItems.Key] == "true") Global.isAnnotation = true;
			// Tap items go from 3 to 2 once the item named in column 8 has status 0. The local
			// status carries through, so 3 can reach 1 in the same pass when the lifetime tap
			// count already meets column 7.
			if(type == (int)TABLE_ITEM_TYPE.TOUCHPROD){	//タップで稼ぐタイプのタップ数により解読させる
				
				if(status == 3
					&& tableItems.Value[8] != string.Empty
					&& itemStatus[ TableItemAt( tableItems.Key )[8] ] == 0
				){
					//一つ前のアイテムが購入できるようになっていて それが１気通間のうちにタップした回数より多い場合解読開始。
					status = 2;
					itemStatus[tableItems.Key] = 2;
				}
				if( status == 2
					&& touch >= double.Parse(tableItems.Value[7])
				){
					//解読しきった時の処理
					status = 1;
					itemStatus[tableItems.Key] = 1;
					itemAnnotation[tableItems.Key] = "true";
					Global.isAnnotation = true;
				}
			}
			// Type 2 rows in status 2 finish when the prerequisite's column 2 default is 0 or its
			// stored status is 0.
			if(type == 2 //TTempoをとる＝ブースト付与
				&& status == 2
				&& tableItems.Value[8] != string.Empty
			){
				//購入できる物が限られているかどうか
				if(int.Parse( TableItemAt( tableItems.Value[8] )[2] ) == 0
					|| itemStatus[ tableItems.Value[8] ] == 0
				){
					//ブーストの使用可否チェック
					status = 1;
					itemStatus[tableItems.Key] = 1;
					itemAnnotation[tableItems.Key] = "true";
					Global.isAnnotation = true;
				}
			}
			// Upgrade items name their product by dropping the last three characters of the item
			// key, so a 12-character key maps to its first 9. Checks run as 2 to 1, then 4 to 0,
			// then 3 to 2, so an item that reaches 2 here finishes no sooner than the next frame.
			if(type == (int)TABLE_ITEM_TYPE.AUTOPROD_UP){ //何かのAutoがどれくらいの数に至っているか

				// Needs the product's owned count to reach column 7. When column 8 names a
				// prerequisite, the same rule as for type 2 also applies.
				if (status == 2
					&& autoprodNum[tableItems.Key.Substring(0, tableItems.Key.Length - 3)] >= int.Parse(tableItems.Value[7])
				){
					if(tableItems.Value[8] != string.Empty){
						if(int.Parse( TableItemAt( tableItems.Value[8] )[2] ) == 0
							|| itemStatus[ tableItems.Value[8] ] == 0
						){
							status = 1;
							itemStatus[tableItems.Key] = 1;
							itemAnnotation[tableItems.Key] = "true";
							Debug.Log(tableItems.Key);
							Global.isAnnotation = true;
						}
					}else{
						status = 1;
						itemStatus[tableItems.Key] = 1;
						itemAnnotation[tableItems.Key] = "true";
						Global.isAnnotation = true;
					}
				}

				// Status 4 drops to 0 as soon as at least one of the product is owned.
				if(status == 4
					&& autoprodNum[tableItems.Key.Substring(0, tableItems.Key.Length - 3)] > 0
				){
					status = 0;
					itemStatus[tableItems.Key] = 0;
				}

				// Status 3 moves to 2 only for rows whose column 2 default is 1 and whose product
				// exists with at least one owned.
				if( status == 3
					&& tableItems.Value[2] == "1"
					&& autoprodNum.ContainsKey( tableItems.Key.Substring( 0, tableItems.Key.Length - 3 ) )
					&& autoprodNum[ tableItems.Key.Substring( 0, tableItems.Key.Length - 3 ) ] > 0
				){
					status = 2;
					itemStatus[ tableItems.Key ] = 2;
				}
			}
		}
	}

	/// <summary>
	/// Formats seconds as a TimeSpan string after dropping the fraction, so 3725.9 gives 01:02:05
	/// and 90000 gives 1.01:00:00. Zero or less returns the given message.
	/// </summary>
	public string FormalizeTimer(double time, string messageAtLessOrEqual){
		if(time <= 0){ return messageAtLessOrEqual; }
		TimeSpan span = new TimeSpan(0, 0, (int) time);
		return span.ToString();
	}

	//----------------------------------------------------------
	// 各数字の読み込み・保存
	//----------------------------------------------------------

	//起動時にアウトプットのデータベースを読む------------
	public string[] TableProdAt(string key){
		// These lookups use the dictionary indexer, so an unknown key throws KeyNotFoundException
		// instead of returning null.
		return tableProd[key];
	}
	public string[] TableEnemyAt(string key){
		return tableEnemy[key];
	}
	public string[] TableItemAt(string key){
		return tableItem[key];
	}
	public string[] TableWeaponAt(string key){
		return tableWeapon[key];
	}

	//保存データ読み込みやネットワークからのデータの取得を行うのはアウトプットの中だけ-------------

	void Awake(){
		// Order matters here. Memorizer must be loaded before LoadSaveData reads it, and the data
		// that depends on tables waits for Init.
		DontDestroyOnLoad(gameObject);
		SM = ServerManager.Instance;
		path = VelriNex.Server.APP_ROOT;

		Memorizer.Load();
		LoadSaveData();
		StartCoroutine( Init() );
	}

	/// <summary>
	/// Runs the startup steps as nested coroutines, each finishing before the next starts: server
	/// ready, current time, table download and parse, then image loading. isLoadedAll is set only
	/// after these, ahead of the resume handling below.
	/// </summary>
	private IEnumerator Init(){
		// Server読み込み終了を待つ。
		while ( !SM.isServerInited ) {
			// Checks every 0.1 s until ServerManager reports it is ready.
			yield return new WaitForSeconds (0.1f);
		}

		Global.SetConfig(false, false, false);

		//受信係の終了を待つ。
		yield return StartCoroutine (SM.GetNowTime ());
		//テーブルを読み込み終る
		yield return StartCoroutine( LoadTable() );
		//画像の読み込み終了を待つ。
		yield return StartCoroutine( SM.LoadProcess(tableSomething["ImageLoadingText"][1]) );
		//すべてのデータがロードできた。
		isLoadedAll = true;

		//取得できるものならばデバイスの起動時間を取得
		if(SM.time != "" && SM.time != null){
			onResumeTime = double.Parse(SM.time);
			OnAppTime = 0;

			isGetResumeTime = true;
			//バックグラウンドでアプリが落ちていれば、経過時間に応じて計上されたはずのGP・タメポを計上
			//ただし、仕様上完全な計算はできないので、バックグラウンド中にタメポを使う真似はやめてぐだされ
			if(isQuitBack == "true"){
				// After a quit while in background, BackGroundManager replays the missed
				// production before play continues. isLoadedAll is already true while it runs.
				Debug.Log("アプリが落ちていたので時間差でデータを再現します");
				yield return StartCoroutine(BackGroundManager.Instance.OnBackGroundCalc(null, 0, 0, 0, 0, null, false));
			}else{
				Debug.Log("アプリが落ちてはいません。");
			}
			// Set back to false after handling so the next launch does not replay again.
			// OnApplicationQuit sets it to true.
			isQuitBack = "false";
		}

		
		ReviewManager.instance.CheckPoint_Start();
	}

	/// <summary>
	/// Lets other coroutines wait for loading. It ends after one step if loading is done, and
	/// otherwise checks every 0.1 s.
	/// </summary>
	public IEnumerator Inited(){
		if(isLoadedAll){ yield return false; }
		else{
			while (!isLoadedAll) {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	void OnApplicationQuit(){
		//データ読み込み取り前にクリックして落ちた際、データ(null)が書き出されて
		//次に起動した時にデータ読み込みに失敗するので
		//最後に終了を試みたときにデータが読み込みが完了しているか確認する
		if(isLoadedAll == false){ return; }

		//アプリケーションが終了する際にバックグラウンド計算のための時刻と、終了したぞという情報を取得
		onPauseTime = onResumeTime + OnAppTime;
		// onPauseTime is the launch time plus seconds in play, so a resume of 5000 with 120
		// counted seconds gives 5120. The true flag makes the next Init run the background
		// catch-up.
		isQuitBack = "true";
		SaveSaveData ();
		Memorizer.Save (false);
	}

	/// <summary>
	/// Writes every saved value into Memorizer. tableProd, tableItem and tableAchievement must
	/// already be loaded, since the loops index them. This method only sets entries;
	/// OnApplicationQuit calls Memorizer.Save afterwards.
	/// </summary>
	public void SaveSaveData() {
		//データ構造が新しくなったことを保存
		if(SaveDataCheckManager.oldData){
			// For old-format data the whole key store is first replaced by an empty one. Every
			// per-key entry is dropped before the new format is written, including entries not
			// rewritten below.
			Memorizer.list = new Dictionary<string, string> ();
		}
		Memorizer.SetString ("check_data", "1");

		// Tutorial flags are stored as Explained<i> and Navi<i> strings, one per index up to
		// ExplainManager's limits.
		for (int i=0;i<ExplainManager.Instance.MaxExplain; i++) {
			Memorizer.SetString ("Explained" + i, ExplainManager.Instance.isExplained [i] ? "true" : "false");
		}
		for (int i=0;i<ExplainManager.Instance.isExplainedAfterTutorialMAX; i++) {
			Memorizer.SetString ("Navi" + i, ExplainManager.Instance.isExplainedAfterTutorial [i] ? "true" : "false");
		}
		
		//プレイヤーデータ
		Memorizer.SetString(KEY_PROD,           "" + prod  );//プロダクト君のGP
		// Numbers are written with default string conversion and read back with Parse in
		// LoadSaveData, so both sides follow the same formatting rules.
		Memorizer.SetString(KEY_ENERGY,         "" + energy);//プレイヤーのエナジー
		Memorizer.SetString(KEY_SPEED,          "" + speed );//GP/s
		Memorizer.SetString(KEY_BOOST,          "" + boost );//ブースト効果残り時間
		Memorizer.SetString(KEY_BOOSTX,         "" + boostX);//ブースト倍率
		Memorizer.SetString(KEY_TOUCHPROD,      "" + touchprodName );	//タップデータベースのキー
		Memorizer.SetString(KEY_SUMPROD,        "" + sumprod );	//ゲーム開始からの総GP
		Memorizer.SetString(KEY_MAXPROD,        "" + maxprod );	//最大保持GP
		Memorizer.SetString(KEY_FIRSTPROD_TIME, "" + firstProdTime );	//初GP獲得時間
		Memorizer.SetString(KEY_TOUCH_SUMPROD,  "" + touchSumProd );	//タップによるGP純獲得量
		Memorizer.SetString(KEY_TOUCH,          "" + touch );	//タップ回数
		Memorizer.SetString(KEY_ENEMYENCOUNT,   "" + enemyEncount );	//敵が出現した回数
		Memorizer.SetString(KEY_ENEMYBREAK_ON_APP,   "" + enemyBreakOnApp );	//アプリ起動中に破壊した敵の数
		Memorizer.SetString(KEY_ENEMYBREAK_ON_BACK,  "" + enemyBreakOnBack );	//バックグラウンド中又はアプリ起動してない状態で破壊した敵の数
		Memorizer.SetString(KEY_ENEMYDAMAGE,    "" + enemyDamage );	//プレイヤーが敵からもらったダメージ
		Memorizer.SetString(KEY_ENEMYDESTROY,   "" + enemyDestroy );	//プレイヤーが敵から奪われた総GP
		Memorizer.SetString(KEY_ONPAUSETIME,    "" + onPauseTime );//デバイスの起動時間
		Memorizer.SetString(KEY_ONRESUMETIME,   "" + onResumeTime );//デバイスの起動時間
		Memorizer.SetString(KEY_ISQUITBACK,     "" + isQuitBack );	//バックグラウンドにいた時に落ちたかどうか（bool型は""で保存できないのでstring型）
		Memorizer.SetString(KEY_CHARALEVEL,     "" + charaLevel );	//キャラLv
		Memorizer.SetString(KEY_TOUCHLEVEL,     "" + touchLevel );	//コアLv
		Memorizer.SetString(KEY_TENSEI,         "" + tensei );	//プレイヤーの転生回数
		Memorizer.SetString(KEY_END_DIALOG,     "" + isEndDialog );	//エンディングになったら流すダイアログが流れたかどうか

		// Each of the four enemy log arrays is saved as one string through FromValues;
		// LoadSaveData reads them back with TryValues.
		Memorizer.SetString(KEY_ENEMYLOG, enemyNameLog.FromValues());
		Memorizer.SetString(KEY_ENEMYLOGSTATUS, enemyStatusLog.FromValues());
		Memorizer.SetString(KEY_ENEMYLOGDAMAGE, enemyDamageLog.FromValues());
		Memorizer.SetString(KEY_ENEMYLOGDESTROY, enemyDestroyLog.FromValues());
		
		//オートプロダクトのデータ
		var sb_autoP_Sta = new StringBuilder();
		// Each per-product list is written as a bracketed, comma-separated list with a trailing
		// comma, in tableProd order. LoadTableProd maps the i-th value back to the i-th row, so
		// reordering or inserting CSV rows moves saved values onto other products.
		var sb_autoP_Num = new StringBuilder();
		var sb_autoP_Spe = new StringBuilder();
		var sb_autoP_Tim = new StringBuilder();
		var sb_autoP_Tmr = new StringBuilder();
		var sb_autoP_Aut = new StringBuilder();
		var sb_autoP_Lvr = new StringBuilder();
		sb_autoP_Sta.Append("[");
		sb_autoP_Num.Append("[");
		sb_autoP_Spe.Append("[");
		sb_autoP_Tim.Append("[");
		sb_autoP_Tmr.Append("[");
		sb_autoP_Aut.Append("[");
		sb_autoP_Lvr.Append("[");

		foreach(KeyValuePair<string, string[]> tableProds in tableProd){
			sb_autoP_Sta.Append(autoprodStatus[tableProds.Key]);
			sb_autoP_Num.Append(autoprodNum[tableProds.Key]);
			sb_autoP_Spe.Append(autoprodSpeed[tableProds.Key]);
			sb_autoP_Tmr.Append(autoprodTimer[tableProds.Key]);
			sb_autoP_Tim.Append(autoprodTime[tableProds.Key]);
			sb_autoP_Aut.Append(autoprodAuto[tableProds.Key]);
			sb_autoP_Lvr.Append(autoprodLvReward[tableProds.Key]);
			sb_autoP_Sta.Append(",");
			sb_autoP_Num.Append(",");
			sb_autoP_Spe.Append(",");
			sb_autoP_Tmr.Append(",");
			sb_autoP_Tim.Append(",");
			sb_autoP_Aut.Append(",");
			sb_autoP_Lvr.Append(",");
		}
		sb_autoP_Sta.Append("]");
		sb_autoP_Num.Append("]");
		sb_autoP_Spe.Append("]");
		sb_autoP_Tmr.Append("]");
		sb_autoP_Tim.Append("]");
		sb_autoP_Aut.Append("]");
		sb_autoP_Lvr.Append("]");
		Memorizer.SetString(KEY_AUTOPRODSTATUS, sb_autoP_Sta.ToString());
		Memorizer.SetString(KEY_AUTOPRODNUM, sb_autoP_Num.ToString());
		Memorizer.SetString(KEY_AUTOPRODSPEED, sb_autoP_Spe.ToString());
		Memorizer.SetString(KEY_AUTOPRODTIMER, sb_autoP_Tmr.ToString());
		Memorizer.SetString(KEY_AUTOPRODTIME, sb_autoP_Tim.ToString());
		Memorizer.SetString(KEY_AUTOPRODAUTO, sb_autoP_Aut.ToString());
		Memorizer.SetString(KEY_AUTOPRODLVREWARD, sb_autoP_Lvr.ToString());

		//アイテムのデータ
		var sb_item_Sta = new StringBuilder();
		// Item lists use the same bracketed, table-ordered format. Annotations are written as 1 or
		// 0 and read back with ToBools.
		var sb_item_Num = new StringBuilder();
		var sb_item_Ann = new StringBuilder();
		sb_item_Sta.Append("[");
		sb_item_Num.Append("[");
		sb_item_Ann.Append("[");

		foreach(KeyValuePair<string, string[]> tableItems in tableItem){
			sb_item_Sta.Append(itemStatus[tableItems.Key]);
			sb_item_Num.Append(itemNum[tableItems.Key]);
			sb_item_Ann.Append(itemAnnotation[tableItems.Key] == "true"? "1" : "0");
			sb_item_Sta.Append(",");
			sb_item_Num.Append(",");
			sb_item_Ann.Append(",");
		}
		sb_item_Sta.Append("]");
		sb_item_Num.Append("]");
		sb_item_Ann.Append("]");

		Memorizer.SetString(KEY_ITEMSTATUS, sb_item_Sta.ToString());
		Memorizer.SetString(KEY_ITEMNUM, sb_item_Num.ToString());
		Memorizer.SetString(KEY_ITEMANNOTATION, sb_item_Ann.ToString());

		// Weapons keep one key per value, made of the weapon key plus a suffix. The check skips
		// them until LoadTableWeapon has filled weaponStatus.
		if(WeaponStatus.Count > 0){
			foreach(KeyValuePair<string, string[]> tableWeapons in tableWeapon){

				Memorizer.SetString(tableWeapons.Key + KEY_WEAPONSTATUS,   "" + WeaponStatus[tableWeapons.Key]);
				Memorizer.SetString(tableWeapons.Key + KEY_WEAPONNUM,      "" + WeaponNum[tableWeapons.Key] );
				Memorizer.SetString(tableWeapons.Key + KEY_WEAPONLIMIT,    "" + WeaponLimit[tableWeapons.Key] );

			}
		}

		// Achievements are saved as one digit per row with no separator, so three rows of 1, 0 and
		// 1 give 101.
		var sb_achievement = new StringBuilder();
		foreach(KeyValuePair<string, string[]> tableAchievements in tableAchievement){
			sb_achievement.Append(achievement[tableAchievements.Key]);
		}
		Memorizer.SetString(KEY_ACHIEVEMENT, "" + sb_achievement );
		Memorizer.SetString(KEY_STOCK_BOOST_NUM, "" + stockBoostNum );	//ストックしているブーストの数

	}

	/// <summary>
	/// Reads the values that do not depend on the CSV tables, using the DEFAULT_ constants for
	/// missing keys. A key that is present but holds a malformed number makes Parse throw. Runs
	/// from Awake before any table exists.
	/// </summary>
	public void LoadSaveData() {
		if(Memorizer.HasKey(KEY_PROD)){
			prod = double.Parse(Memorizer.GetString(KEY_PROD));
		}else{
			prod = DEFAULT_PROD;
		}
		if(Memorizer.HasKey(KEY_ENERGY)){
			energy = float.Parse(Memorizer.GetString(KEY_ENERGY));
		}else{
			energy = DEFAULT_ENERGY;
		}
		if(Memorizer.HasKey(KEY_SPEED)){
			speed = double.Parse(Memorizer.GetString(KEY_SPEED));
		}else{
			speed = DEFAULT_SPEED;
		}
		if(Memorizer.HasKey(KEY_BOOST)){
			boost = double.Parse(Memorizer.GetString(KEY_BOOST));
		}else{
			boost = DEFAULT_BOOST;
		}
		if(Memorizer.HasKey(KEY_BOOSTX)){
			boostX = double.Parse(Memorizer.GetString(KEY_BOOSTX));
		}else{
			boostX = DEFAULT_BOOSTX;
		}
		if(Memorizer.HasKey(KEY_TOUCHPROD)){
			touchprodName = Memorizer.GetString(KEY_TOUCHPROD);
		}else{
			touchprodName = DEFAULT_TOUCHPROD;
		}
		
		if(Memorizer.HasKey(KEY_SUMPROD)){
			sumprod = double.Parse(Memorizer.GetString(KEY_SUMPROD));
		}else{
			sumprod = DEFAULT_SUMPROD;
		}
		if(Memorizer.HasKey(KEY_MAXPROD)){
			maxprod = double.Parse(Memorizer.GetString(KEY_MAXPROD));
		}else{
			maxprod = DEFAULT_MAXPROD;
		}
		if(Memorizer.HasKey(KEY_FIRSTPROD_TIME)){
			firstProdTime = Memorizer.GetString(KEY_FIRSTPROD_TIME);
		}else{
			firstProdTime = DEFAULT_FIRSTPROD_TIME;
		}
		if(Memorizer.HasKey(KEY_TOUCH_SUMPROD)){
			touchSumProd = double.Parse(Memorizer.GetString(KEY_TOUCH_SUMPROD));
		}else{
			touchSumProd = DEFAULT_TOUCH_SUMPROD;
		}
		if(Memorizer.HasKey(KEY_TOUCH)){
			touch = double.Parse(Memorizer.GetString(KEY_TOUCH));
		}else{
			touch = DEFAULT_TOUCH;
		}
		if(Memorizer.HasKey(KEY_ENEMYENCOUNT)){
			enemyEncount = double.Parse(Memorizer.GetString(KEY_ENEMYENCOUNT));
		}else{
			enemyEncount = DEFAULT_ENEMYENCOUNT;
		}
		if(Memorizer.HasKey(KEY_ENEMYBREAK_ON_APP)){
			enemyBreakOnApp = double.Parse(Memorizer.GetString(KEY_ENEMYBREAK_ON_APP));
		}else{
			enemyBreakOnApp = DEFAULT_ENEMYBREAK_ON_APP;
		}
		if(Memorizer.HasKey(KEY_ENEMYBREAK_ON_BACK)){
			enemyBreakOnBack = double.Parse(Memorizer.GetString(KEY_ENEMYBREAK_ON_BACK));
		}else{
			enemyBreakOnBack = DEFAULT_ENEMYBREAK_ON_BACK;
		}
		if(Memorizer.HasKey(KEY_ENEMYDAMAGE)){
			enemyDamage = float.Parse(Memorizer.GetString(KEY_ENEMYDAMAGE));
		}else{
			enemyDamage = DEFAULT_ENEMYDAMAGE;
		}
		if(Memorizer.HasKey(KEY_ENEMYDESTROY)){
			enemyDestroy = double.Parse(Memorizer.GetString(KEY_ENEMYDESTROY));
		}else{
			enemyDestroy = DEFAULT_ENEMYDESTROY;
		}
		if(Memorizer.HasKey(KEY_ONPAUSETIME)){
			onPauseTime = double.Parse(Memorizer.GetString(KEY_ONPAUSETIME));
		}else{
			onPauseTime = DEFAULT_ONPAUSETIME;
		}
		if(Memorizer.HasKey(KEY_ONRESUMETIME)){
			onResumeTime = double.Parse(Memorizer.GetString(KEY_ONRESUMETIME));
		}else{
			onResumeTime = DEFAULT_ONRESUMETIME;
		}
		if(Memorizer.HasKey(KEY_ISQUITBACK)){
			isQuitBack = Memorizer.GetString(KEY_ISQUITBACK);
		}else{
			isQuitBack = DEFAULT_ISQUITONBACK;
		}
		if(Memorizer.HasKey(KEY_CHARALEVEL)){
			charaLevel = int.Parse(Memorizer.GetString(KEY_CHARALEVEL));
		}else{
			charaLevel = DEFAULT_CHARALEVEL;
		}
		if(Memorizer.HasKey(KEY_TOUCHLEVEL)){
			touchLevel = int.Parse(Memorizer.GetString(KEY_TOUCHLEVEL));
		}else{
			touchLevel = DEFAULT_TOUCHLEVEL;
		}
		if(Memorizer.HasKey(KEY_TENSEI)){
			tensei = int.Parse(Memorizer.GetString(KEY_TENSEI));
		}else{
			tensei = DEFAULT_TENSEI;
		}
		if(Memorizer.HasKey(KEY_END_DIALOG)){
			isEndDialog = Memorizer.GetString(KEY_END_DIALOG);
		}else{
			isEndDialog = DEFAULT_ISENDDIALOG;
		}

		int i = 0;

		// Allocates MAX_ENEMYLOG entries per array when no log exists yet, so PushEnemyLog has
		// slots to shift into.
		if(enemyNameLog.Length <= 0){ 
			enemyNameLog 		= new string[MAX_ENEMYLOG];
			enemyStatusLog 		= new string[MAX_ENEMYLOG];
			enemyDamageLog 		= new float[MAX_ENEMYLOG];
			enemyDestroyLog 	= new double[MAX_ENEMYLOG];
		}
		// Old-format data kept one key per log entry, made of the base key plus the index. Missing
		// entries become empty strings or 0.
		if(SaveDataCheckManager.oldData){
			//older
			for(i = 0; i < MAX_ENEMYLOG; i++){
				string key = KEY_ENEMYLOG+i;
				if(Memorizer.HasKey(key)){
					enemyNameLog[i] = Memorizer.GetString(key);
				}else{
					enemyNameLog[i] = string.Empty;
				}
				key = KEY_ENEMYLOGSTATUS+i;
				if(Memorizer.HasKey(key)){
					enemyStatusLog[i] = Memorizer.GetString(key);
				}else{
					enemyStatusLog[i] = string.Empty;
				}
				key = KEY_ENEMYLOGDAMAGE+i;
				if(Memorizer.HasKey(key)){
					enemyDamageLog[i] = float.Parse(Memorizer.GetString(key));
				}else{
					enemyDamageLog[i] = 0;
				}
				key = KEY_ENEMYLOGDESTROY+i;
				if(Memorizer.HasKey(key)){
					enemyDestroyLog[i] = double.Parse(Memorizer.GetString(key));
				}else{
					enemyDestroyLog[i] = 0;
				}
			}

		}else{
			
			// New-format data keeps each array under one key. Arrays whose key is missing stay as
			// allocated above.
			if(Memorizer.HasKey(KEY_ENEMYLOG)){
				Memorizer.GetString(KEY_ENEMYLOG).TryValues(out enemyNameLog);
			}
			if(Memorizer.HasKey(KEY_ENEMYLOGSTATUS )){
				Memorizer.GetString(KEY_ENEMYLOGSTATUS ).TryValues(out enemyStatusLog );
			}
			if(Memorizer.HasKey(KEY_ENEMYLOGDAMAGE )){
				Memorizer.GetString(KEY_ENEMYLOGDAMAGE ).TryValues(out enemyDamageLog );
			}
			if(Memorizer.HasKey(KEY_ENEMYLOGDESTROY )){
				Memorizer.GetString(KEY_ENEMYLOGDESTROY ).TryValues(out enemyDestroyLog );
			}
			
		}

		if(Memorizer.HasKey(KEY_STOCK_BOOST_NUM)){
			stockBoostNum = int.Parse(Memorizer.GetString(KEY_STOCK_BOOST_NUM));
		}else{
			stockBoostNum = DEFAULT_STOCK_BOOST_NUM;
		}

		Debug.Log("Success LoadSaveData!!");
	}


	/// <summary>
	/// Turns CSV text into rows keyed by column 0. It skips the first skipline lines, blank lines,
	/// rows with an empty key and repeated keys, where the first row wins. Each backslash becomes a
	/// newline, and short rows are padded so they split into at least needCellLength cells.
	/// </summary>
	public Dictionary<string, string[]> GetParseCheckedCSV(string csvdata, int skipline, int needCellLength){
		int skippedLines = 0;
		//改行の取得
		var array = csvdata.Split ('\n'); 

		Dictionary<string, string[]> table = new Dictionary<string, string[]>();
		foreach (string line in array) {
			// The counter only rises while skipping, so exactly skipline lines at the top are
			// dropped, blank ones included.
			if (skippedLines != skipline) {
				skippedLines++;
				continue;
			}
			if(line == string.Empty){ continue; }//空行はスキップ

			//カンマ区切り
			string[] cells = line.Split(',');
			if(cells[0] == string.Empty || table.ContainsKey(cells[0])){ continue; }//キー空白、キー重複はあり得ないはずなのでスキップ

			// The backslash swap lets cells hold line breaks. Lines are split on newline only, so
			// text with CRLF endings keeps the carriage return in its last cell.
			string row = line.Replace('\\', '\n');
			//空文字列の補完
			int countemptycell = needCellLength - cells.Length;
			// Padding example: needCellLength 5 and the line a,b,c give 3 cells, so two commas are
			// added and a,b,c,, splits into 5 cells. Rows that are already long enough are left as
			// they are.
			for(int i = 0; i < countemptycell; i++){
				row += ',';
			}
			table.Add (cells[0], row.Split(','));
		}

		return table;
	}

	/// <summary>
	/// Downloads every table first, then parses them in a fixed order. Products come before items
	/// and the reward table comes last, because LoadTableLvReward walks tableProd and reads
	/// autoprodNum.
	/// </summary>
	private IEnumerator LoadTable(){
		string[] loadtext = new string[tableName.Length];

		// Each dictionary listed here starts empty before its loader fills it with Add.
		autoprodStatus = new Dictionary<string, int> ();
		autoprodNum = new Dictionary<string, int> ();
		autoprodSpeed = new Dictionary<string, double> ();
		itemStatus = new Dictionary<string, int> ();
		itemNum = new Dictionary<string, int> ();
		itemAnnotation = new Dictionary<string, string>();
		weaponStatus = new Dictionary<string, int> ();
		weaponNum = new Dictionary<string, int> ();
		weaponLimit = new Dictionary<string, int> ();
		achievement = new Dictionary<string, int> ();
		tableCharaStatus = new Dictionary<string, string[]> ();
		tableSomething = new Dictionary<string, string[]> ();

		for (int i = 0; i < tableName.Length; i++) {
			// The URL is the app root, then the language folder, then the table path from
			// tableName.
			string fullpath = string.Format ("{0}/{1}{2}", path, VelriNex.User.languageDir, tableName[i]);
			using ( WWW www = new WWW (fullpath)) {
				yield return www;
				// Any failed download shows the server error dialog and ends this coroutine before
				// any table is parsed.
				if (www.error != null) {
					Debug.LogError ("Not Found:" + fullpath);
					SM.ServerErrorDialog ();
					yield break;
				}			
				loadtext[i] = www.text;
			}		
		}
		LoadTableProd (loadtext [0]);
		LoadTableItem (loadtext [1]);
		LoadTableWeapon (loadtext [2]);
		LoadTableEnemy (loadtext [3]);
		LoadTableAchievement (loadtext [4]);
		LoadTableCharaStatus (loadtext [5]);
		LoadTableSomething (loadtext [6]);
		LoadTableLvReward(loadtext [7]);
	}

	/// <summary>
	/// Reward row columns: 1 is the product key, 2 the level, 3 the yield multiplier and 4 the time
	/// multiplier; cells that fail to parse become 0. Every product then starts with time factor 1
	/// and evolution 1 before CheckLvReward applies its rows.
	/// </summary>
	private void LoadTableLvReward(string t){
		Dictionary<string, string[]> tableProdLvReward = GetParseCheckedCSV (t, 1, 4);
		
		foreach(KeyValuePair<string, string[]> table in tableProdLvReward){
			LvRewardData reward	 = new LvRewardData();
			reward.key			 = table.Value[1];
			int.TryParse( table.Value[2], out reward.lv );
			double.TryParse( table.Value[3], out reward.prodUP );
			double.TryParse( table.Value[4], out reward.timeUP );
			tableLvReward.Add(reward);
		}
		foreach(KeyValuePair<string, string[]> table in tableProd){
			autoprodTimeLvReward.Add(table.Key, 1);//時間短縮の割合＝1
			autoprodEvo.Add(table.Key, 1);//もっぱLevel＝1
			CheckLvReward(table.Key);
		}
	}
	/// <summary>
	/// Works out one product's reward state again from its owned count. It reads autoprodNum, so
	/// the result reflects the count at the time of the call.
	/// </summary>
	public void CheckLvReward(string key){
		// Example: rows at levels 10, 25 and 50 with 30 owned. Levels 10 and 25 are reached, so
		// evolution becomes 3, the multipliers come from the level-25 row, prev is 25 and next is
		// 50. Rows need not be sorted, since the highest reached and lowest unreached levels are
		// tracked separately.
		int minlv = 9999999;
		int lastrewardlv = 0;
		autoprodEvo[key] = 1;
		
		foreach(LvRewardData table in tableLvReward){
			if(table.key != key){ continue; }
			// When no row is reached, the multipliers keep their current values; they are not
			// reset to 1 here.
			if(table.lv <= AutoprodNum[key]){ //所持数が条件クリアかどうか
				autoprodEvo[key] ++;
				if(lastrewardlv < table.lv){ //より高みに達しているか
					lastrewardlv = table.lv;
					autoprodLvReward[key] = table.prodUP;
					autoprodTimeLvReward[key] = table.timeUP;

					if(autoprodPrevLvReward.ContainsKey(key)){
						autoprodPrevLvReward[key] = lastrewardlv;
					}else{
						autoprodPrevLvReward.Add(key, lastrewardlv);
					}
				}
			}else if(minlv > table.lv){ //より高みに達していないと想定しても、一番近いのかどうか
				minlv = table.lv;
				if(autoprodNextLvReward.ContainsKey(key)){
					autoprodNextLvReward[key] = minlv;
				}else{
					autoprodNextLvReward.Add(key, minlv);
				}
			}
		}
	}

	/// <summary>
	/// Fills the per-product dictionaries from old per-key entries, from new-format lists, or from
	/// fresh defaults. AutoProd0's starting speed and cycle time come from columns 5 and 11 of its
	/// row.
	/// </summary>
	private void LoadTableProd(string t){
		tableProd = GetParseCheckedCSV (t, 1, 5);
		tableProdNum = tableProd.Count;
		if(SaveDataCheckManager.oldData){//older
			Debug.Log("OLD_AUTOPROD =======================================");
			string key;
			foreach(KeyValuePair<string, string[]> tableProds in tableProd){
				double buff = 0;

				key = tableProds.Key + KEY_AUTOPRODSTATUS;
				if(Memorizer.HasKey(key)){
					autoprodStatus.Add(tableProds.Key, int.Parse(Memorizer.GetString(key)));
				}else{
					autoprodStatus.Add(tableProds.Key, 3);
				}

				key = tableProds.Key + KEY_AUTOPRODNUM;
				if(Memorizer.HasKey(key)){
					autoprodNum.Add(tableProds.Key, int.Parse(Memorizer.GetString(key)));
				}else{
					// With no saved count, the product keyed AutoProd0 starts with one owned and
					// every other product with none.
					if(tableProds.Key == "AutoProd0"){
						autoprodNum.Add(tableProds.Key, 1);
					}else{
						autoprodNum.Add(tableProds.Key, 0);
					}
				}

				key = tableProds.Key + KEY_AUTOPRODSPEED;
				if(Memorizer.HasKey(key)){
					autoprodSpeed.Add(tableProds.Key, double.Parse(Memorizer.GetString(key)));
				}else{
					if(tableProds.Key == "AutoProd0"){
						double.TryParse( tableProd[tableProds.Key][5], out buff);
						autoprodSpeed.Add(tableProds.Key, buff);
					}else{
						autoprodSpeed.Add(tableProds.Key, 1);
					}
				}

				key = tableProds.Key + KEY_AUTOPRODTIMER;
				if(Memorizer.HasKey(key)){
					autoprodTimer.Add(tableProds.Key, double.Parse(Memorizer.GetString(key)));
				}else{
					if(tableProds.Key == "AutoProd0"){
						autoprodTimer.Add(tableProds.Key, 0);
					}else{
						autoprodTimer.Add(tableProds.Key, 0);
					}
				}

				key = tableProds.Key + KEY_AUTOPRODTIME;
				if(Memorizer.HasKey(key)){
					autoprodTime.Add(tableProds.Key, double.Parse(Memorizer.GetString(key)));
				}else{
					if(tableProds.Key == "AutoProd0"){
						double.TryParse( tableProd[tableProds.Key][11], out buff);
						autoprodTime.Add(tableProds.Key, buff);
					}else{
						autoprodTime.Add(tableProds.Key, 0);
					}
				}
				key = tableProds.Key + KEY_AUTOPRODAUTO;
				if(Memorizer.HasKey(key)){
					autoprodAuto.Add(tableProds.Key, double.Parse(Memorizer.GetString(key)));
				}else{
					autoprodAuto.Add(tableProds.Key, 0);
				}
				// The yield multiplier always starts at 1 here; LoadTableLvReward runs later and
				// raises it from the reward rows reached.
				autoprodLvReward.Add(tableProds.Key, 1);
			}
		}else if(Memorizer.HasKey(KEY_AUTOPRODSTATUS)){
			// New-format lists are read by row position. A list with fewer values than tableProd
			// has rows throws IndexOutOfRangeException in the loop below.
			Debug.Log("ALREADY_NEW_AUTOPROD =======================================");
			int[] aPSta;
			int[] aPNum;
			double[] aPSpe;
			double[] aPTmr;
			double[] aPTim;
			double[] aPAut;
			Memorizer.GetString(KEY_AUTOPRODSTATUS).TryValues(out aPSta);
			Memorizer.GetString(KEY_AUTOPRODNUM).TryValues(out aPNum);
			Memorizer.GetString(KEY_AUTOPRODSPEED).TryValues(out aPSpe);
			Memorizer.GetString(KEY_AUTOPRODTIMER).TryValues(out aPTmr);
			Memorizer.GetString(KEY_AUTOPRODTIME).TryValues(out aPTim);
			Memorizer.GetString(KEY_AUTOPRODAUTO).TryValues(out aPAut);
			int i = 0;
			foreach(KeyValuePair<string, string[]> tableProds in tableProd){
				autoprodStatus.Add(tableProds.Key, aPSta[i]);
				autoprodNum.Add(tableProds.Key, aPNum[i]);
				autoprodSpeed.Add(tableProds.Key, aPSpe[i]);
				autoprodTimer.Add(tableProds.Key, aPTmr[i]);
				autoprodTime.Add(tableProds.Key, aPTim[i]);
				autoprodAuto.Add(tableProds.Key, aPAut[i]);
				autoprodLvReward.Add(tableProds.Key, 1);
				i++;
			}
		}else{
			// Fresh start: every status is 3 and every timer 0. Only AutoProd0 gets a count, a
			// speed and a cycle time from the table.
			Debug.Log("NEW_AUTOPROD =======================================");
			foreach(KeyValuePair<string, string[]> tableProds in tableProd){
				autoprodStatus.Add(tableProds.Key, 3);
				if(tableProds.Key == "AutoProd0"){
					autoprodNum.Add(tableProds.Key, 1);
					double buff = 0;
					double.TryParse( tableProd[tableProds.Key][5], out buff);
					autoprodSpeed.Add(tableProds.Key, buff);
					double.TryParse( tableProd[tableProds.Key][11], out buff);
					autoprodTime.Add(tableProds.Key, buff);
				}else{
					autoprodNum.Add(tableProds.Key, 0);
					autoprodSpeed.Add(tableProds.Key, 1);
					autoprodTime.Add(tableProds.Key, 0);
				}
				autoprodTimer.Add(tableProds.Key, 0);
				autoprodAuto.Add(tableProds.Key, 0);
				autoprodLvReward.Add(tableProds.Key, 1);
			}
		}
		Debug.Log("Success LoadTableProd!!");
	}

	/// <summary>
	/// Items use the same three-way load as products. Status -1 means CheckAnnotaion uses the
	/// column 2 default until a transition stores a real value.
	/// </summary>
	private void LoadTableItem(string t){
		tableItem = GetParseCheckedCSV (t, 1, 7);
		tableItemNum = tableItem.Count;
		if(SaveDataCheckManager.oldData){//older
			string key;
			foreach(KeyValuePair<string, string[]> tableItems in tableItem){
				key = tableItems.Key + KEY_ITEMSTATUS;
				if(Memorizer.HasKey(key)){
					itemStatus.Add(tableItems.Key, int.Parse(Memorizer.GetString(key)));
				}else{
					itemStatus.Add(tableItems.Key, -1);
				}
				key = tableItems.Key + KEY_ITEMNUM;
				if(Memorizer.HasKey(key)){
					itemNum.Add(tableItems.Key, int.Parse(Memorizer.GetString(key)));
				}else{
					itemNum.Add(tableItems.Key, 0);
				}

				key = tableItems.Key + KEY_ITEMANNOTATION;
				if(Memorizer.HasKey(key)){
					itemAnnotation.Add(tableItems.Key, Memorizer.GetString(key));
				}else{
					itemAnnotation.Add(tableItems.Key, "false");
				}
			}
		}else if(Memorizer.HasKey(KEY_ITEMSTATUS)){
			// Annotations are read as booleans from the saved 1/0 list and turned back into true
			// and false strings.
			bool[] iAn = Memorizer.GetString(KEY_ITEMANNOTATION).ToBools();
			int[] iSta;
			int[] iNum;
			Memorizer.GetString(KEY_ITEMSTATUS).TryValues(out iSta);
			Memorizer.GetString(KEY_ITEMNUM).TryValues(out iNum);
			int i = 0;
			foreach(KeyValuePair<string, string[]> tableItems in tableItem){
				itemStatus.Add(tableItems.Key, iSta[i]);
				itemNum.Add(tableItems.Key, iNum[i]);
				itemAnnotation.Add(tableItems.Key, iAn[i]? "true" : "false");
				i++;
			}
		}else{
			foreach(KeyValuePair<string, string[]> tableItems in tableItem){
				itemStatus.Add(tableItems.Key, -1);
				itemNum.Add(tableItems.Key, 0);
				itemAnnotation.Add(tableItems.Key, "false");
			}
		}
		Debug.Log("endProd: " + endProd);
		Debug.Log("Success LoadTableItem!!");
	}

	/// <summary>
	/// Weapons are always read as one key per value, the layout SaveSaveData writes. Defaults are
	/// status -1 and zero counts.
	/// </summary>
	private void LoadTableWeapon(string t){
		tableWeapon = GetParseCheckedCSV (t, 1, 5);
		string key;
		foreach(KeyValuePair<string, string[]> tableWeapons in tableWeapon){
			key = tableWeapons.Key + KEY_WEAPONSTATUS;
			if(Memorizer.HasKey(key)){
				weaponStatus.Add(tableWeapons.Key, int.Parse(Memorizer.GetString(key)));
			}else{
				weaponStatus.Add(tableWeapons.Key, -1);
			}
			key = tableWeapons.Key + KEY_WEAPONNUM;
			if(Memorizer.HasKey(key)){
				weaponNum.Add(tableWeapons.Key, int.Parse(Memorizer.GetString(key)));
			}else{
				weaponNum.Add(tableWeapons.Key, 0);
			}
			key = tableWeapons.Key + KEY_WEAPONLIMIT;
			if(Memorizer.HasKey(key)){
				weaponLimit.Add(tableWeapons.Key, int.Parse(Memorizer.GetString(key)));
			}else{
				weaponLimit.Add(tableWeapons.Key, 0);
			}
		}
		Debug.Log("Success LoadTableWeapon!!");
	}

	private void LoadTableEnemy(string t){
		tableEnemy = GetParseCheckedCSV(t, 1, 5);
		enemyType = tableEnemy.Count;
	}

	/// <summary>
	/// Old and fresh data both unlock the row keyed story0 and every row whose column 3 type is 0
	/// or fails to parse; in the old branch this overrides the saved value. The new format restores
	/// one flag per row in table order.
	/// </summary>
	private void LoadTableAchievement(string t){
		tableAchievement = GetParseCheckedCSV (t, 1, 4);
		tableAchivementNum = tableAchievement.Count;

		if(SaveDataCheckManager.oldData){//older
			foreach(KeyValuePair<string, string[]> tableAchievements in tableAchievement){
				if(Memorizer.HasKey(tableAchievements.Key + KEY_ACHIEVEMENT)){
					achievement.Add(tableAchievements.Key, int.Parse(Memorizer.GetString(tableAchievements.Key + KEY_ACHIEVEMENT)));
				}else{
					achievement.Add(tableAchievements.Key, 0);
				}

				int achievementType = 0;
				int.TryParse( tableAchievements.Value[3], out achievementType );
				if(achievementType == 0 || tableAchievements.Key == "story0"){
					achievement[tableAchievements.Key] = 1;
				}
			}
		}else if(Memorizer.HasKey(KEY_ACHIEVEMENT)){
			bool[] aCh = Memorizer.GetString(KEY_ACHIEVEMENT).ToBools();

			int i = 0;
			foreach(KeyValuePair<string, string[]> tableAchievements in tableAchievement){
				achievement.Add(tableAchievements.Key, aCh[i]? 1 : 0);
				i++;
			}
		}else{
			foreach(KeyValuePair<string, string[]> tableAchievements in tableAchievement){
				int achievementType = 0;
				int.TryParse( tableAchievements.Value[3], out achievementType );
				if(achievementType == 0 || tableAchievements.Key == "story0"){
					achievement.Add(tableAchievements.Key, 1);
				}else{
					achievement.Add(tableAchievements.Key, 0);
				}
			}
		}
	}

	
	private void LoadTableCharaStatus(string t){
		tableCharaStatus = GetParseCheckedCSV (t, 1, 4);
	}

	private void LoadTableSomething(string t){
		tableSomething = GetParseCheckedCSV (t, 1, 3);
		foreach(var row in tableSomething){
			// Each row's column 1 text is also added to VelriNex.App.lang under the row key; Add
			// throws if that key is already present.
			VelriNex.App.lang.Add(row.Key, row.Value[1]);
		}
		// endProd comes from column 3 of the EndDialog row. That row must exist, or the indexer
		// throws.
		double.TryParse(tableSomething["EndDialog"][3], out endProd);
	}
	
	/// <summary>
	/// Shifts every entry one place back, drops the oldest and writes the new one at index 0, so
	/// A,B,C,D plus E becomes E,A,B,C. The four arrays are used in parallel and need equal length.
	/// The return value is always 0.
	/// </summary>
	public int PushEnemyLog(string name, string status, float damage, double destroy){
		int length = enemyNameLog.Length;
		if(length > 0){
			for(int i = length-1; i > 0; i--){
				enemyNameLog[i] 		= enemyNameLog[i-1];
				enemyStatusLog[i] 		= enemyStatusLog[i-1];
				enemyDamageLog[i] 		= enemyDamageLog[i-1];
				enemyDestroyLog[i] 		= enemyDestroyLog[i-1];
			}
		}
		enemyNameLog[0] 		= name;
		enemyStatusLog[0] 		= status;
		enemyDamageLog[0] 		= damage;
		enemyDestroyLog[0] 		= destroy;

		return 0;
	}
	/// <summary>
	/// Replaces every %prod% in src with the number in four-length format.
	/// </summary>
	public string Rep(string src, double number){
		return src.Replace("%prod%", VelriNex.Math.FormatFourLength(number));
	}

	public int nowID;
	public int logID;
	public string[] enemyNameLog;
	public string[] enemyStatusLog;
	public float[] enemyDamageLog;
	public double[] enemyDestroyLog;
	public int enemyType;		//敵の種類の数
	private const int MAX_ENEMYLOG = 4;
	/// <summary>
	/// Set in Awake to VelriNex.Server.APP_ROOT and used as the base of every table URL.
	/// </summary>
	private string path;			// テーブルパス
	private const int targetLoadNum = 8;
	private int loadProgress;

	//何もせずに転生した時にやる処理
	private void ReStart(){
		// Restart after energy runs out, only in two-parameter mode. prod goes to 0 through the
		// Prod setter, energy refills, tensei goes up, and isDead stops Update from producing.
		if(Global.isTwoParamater  == false){ return; }
		SceneCreator.Instance.CreateDirectories("ProdScene",1);
		// The lower camera limit depends on the product count, so 5 rows give -100 times 5 plus
		// 160, which is -340.
		MainCameraSetting.Instance.ChangeLimitBottom(-100 * tableProdNum + 160f, 0);
		string[] ss = {"残念","へーまんは死んでしまいました。", "", "ok"};
		//死亡時に表示するメッセージを指定

		Prod = 0;
		energy = DEFAULT_ENERGY;
		tensei++;
		isDead = true;
		
		FilterManager.Instance.HideIndicator();
	}

	//----------------------------------------------------------
	// 各数字の読み込み・保存
	//----------------------------------------------------------
	private bool isGetResumeTime = false;

	/// <summary>
	/// Rows of tableSomething supply UI text by key, such as EndDialog, ResultPopup and
	/// ImageLoadingText, read with fixed column indexes.
	/// </summary>
	public Dictionary<string, string[]> tableCharaStatus;
	public Dictionary<string, string[]> tableSomething;

	/// <summary>
	/// Moves every stocked boost into the boost1 item count and clears the stock, so 3 stocked and
	/// 2 owned become 5 owned and 0 stocked. The boost1 key must exist in itemNum.
	/// </summary>
	public void RenewStockData(){
		itemNum ["boost1"] += stockBoostNum;
		stockBoostNum = DEFAULT_STOCK_BOOST_NUM;
	}
}
