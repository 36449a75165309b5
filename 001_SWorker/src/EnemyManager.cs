/*
 * Spawns one enemy at a time and settles its outcome. Init copies the enemy table and spawn delay
 * from DataManager. Once tutorial step 6 is explained, Usual runs each frame. It first spawns a
 * scripted tutorial enemy, then makes weighted picks from the table after appearTime seconds,
 * provided Prod is at least 100. isAppear blocks another spawn until OnDisappear logs the result,
 * destroys the enemy and restarts the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager : SMonoBehaviour<EnemyManager> {
    public Dictionary<string, string[]> tableEnemy;
    public bool isAppear;
    public float appearTime;
    private DataManager DM;
    private SceneCreator SC;
    private ExplainManager EM;
    private SoundManager SM;
    public GameObject obj;

	public bool isFirstBreak;

	float timer = 0;

	string prefabName = "ProdScene/Enemy/doku";

    private GameObject spore;

	public string key = string.Empty;

    void Start() {
        DontDestroyOnLoad(gameObject);
        DM = DataManager.Instance;
        SC = SceneCreator.Instance;
        EM = ExplainManager.Instance;
        SM = SoundManager.Instance;
        isAppear = false;

        StartCoroutine(Init());
    }

    IEnumerator Init() {
        yield return StartCoroutine(DM.Inited());
        tableEnemy = DM.tableEnemy;

		if (EM.isExplained [12]) {
			isFirstBreak = true;		
		}

		appearTime = float.Parse (DM.tableSomething ["Enemy"] [4]);
    }

    void Update() {
        // Waits for Init: until it reads appearTime, appearTime is 0 and an enemy would appear at once.
        if (tableEnemy == null) {
            return;
        }
        Usual();
    }

	/// <summary>
	/// Usual calls this each frame until step 12 is explained, and isAppear lets only the first
	/// call spawn. The tutorial enemy is always named doku1 and has its Explain18 child shown.
	/// </summary>
	public void ExplainFirstEnemyContact(){

		if (isAppear) {
			return;
		}
		isAppear = true;
		DM.CountEncountEnemy();
		int n = 1;
		GameObject prefab = Resources.Load (prefabName) as GameObject;
		obj = GameObject.Instantiate (prefab) as GameObject;
		obj.name = "doku" + n;
		key = obj.name;

		obj.transform.parent = transform;
		
		obj.SetActive (true);

		obj.transform.FindChild ("Explain18").gameObject.SetActive (true);

		SoundManager.Instance.PlaySE (4);
	}

    void Usual() {
        if (SC.nowScene == null) {
            return;
        }

        if (!EM.isExplained[6]) {
            return;
        }

		if(!EM.isExplained[12]){
			ExplainFirstEnemyContact();
			return;
		}

		if(isAppear){
			return;
		}

        timer += Time.deltaTime;
        if (timer > appearTime) {

            // Below 100 Prod this check repeats every frame, and the timer is not reset.
            if (DM.Prod < 100) {
                return;
            }

            isAppear = true;
			DM.CountEncountEnemy();

			float sum = 0;
			List<float> probabilityList = new List<float>();
			foreach(KeyValuePair<string, string[]> kvp in DM.tableEnemy)
			{
				// Column 5 of each row is a weight, and probabilityList holds the running sums in
				// dictionary order.
				sum += float.Parse(DM.TableEnemyAt(kvp.Key)[5]);
				probabilityList.Add(sum);
			}

			float random = UnityEngine.Random.Range(0.0f, sum);
			int n = 1;
			// n counts the sums below the roll. With weights 10, 30 and 60 the sums are 10, 40 and
			// 100, so a roll of 25 passes only 10 and gives doku2. Only the name, which later
			// becomes the log key, depends on n.
			foreach(float item in probabilityList)
			{
				if(random > item){
					n ++;
				}
			}

            GameObject prefab = Resources.Load(prefabName) as GameObject;
            obj = GameObject.Instantiate(prefab) as GameObject;
			obj.name = "doku" + n;
			key = obj.name;

			obj.transform.parent = transform;

				
            obj.SetActive(true);

            SM.PlaySE(4);
        }
    }
		

    void ProdScene() {
        if (obj) {
            obj.GetComponent<Renderer>().enabled = true;
        }
        if (spore) {
            spore.GetComponent<Renderer>().enabled = true;
        }
    }

    void PurchaseScene() {
        if (obj) {
            obj.GetComponent<Renderer>().enabled = false;
        }
        if (spore) {
            spore.GetComponent<Renderer>().enabled = false;
        }
    }

    void StatusScene() {
        if (obj) {
            obj.GetComponent<Renderer>().enabled = false;
        }
        if (spore) {
            spore.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Restarting the timer makes the next spawn wait appearTime again. Damage is logged only when
    /// Global.isTwoParamater is set.
    /// </summary>
    public void OnDisappear(string status, float damage, double destroy,bool isBreak = false) {
        
		timer = 0;
        isAppear = false;

		if(Global.isTwoParamater){
			DM.logID = DM.PushEnemyLog(key, status, damage, destroy);
		}else{
			DM.logID = DM.PushEnemyLog(key, status, 0, destroy);
		}
		DM.nowID = 0;

		Destroy (spore);
        Destroy(obj);

		if(isBreak){
			DM.BreakEnemyOnApp();
			SM.PlaySE(5);
		}
    }

	/// <summary>
	/// Column 7 holds two space-separated percentages: the first is used for energy here, the
	/// second for production in OnDestroyed. With "20 50", energy 100 and attackCnt 4, res is
	/// 20/100*100/4 = 5.
	/// </summary>
	public float OnDamage(string enemyKey, int attackCnt, float energy){
		if(!Global.isTwoParamater) return 0;

		if(DM.TableEnemyAt(enemyKey).Length < 8) return 0;

		float res = float.Parse(DM.TableEnemyAt(enemyKey) [7].Split(' ')[0]) / 100f * energy / attackCnt;
		DM.SetSubEnergy(res, true);
		return res;
	}
	public double OnDestroyed(string enemyKey, int attackCnt, double prod){
		if(DM.TableEnemyAt(enemyKey).Length < 8) return 0;

		double res = float.Parse (DM.TableEnemyAt (enemyKey) [7].Split (' ') [1]) / 100.0 * prod / attackCnt;
		DM.SetSubProd (res, true);
		return res;
	}
}
