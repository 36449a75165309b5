/*
 * Drives one on-screen enemy from spawn until it leaves or is defeated. Start records the player's
 * Prod and energy, and Init waits for loaded data before reading weak weapons from enemy column 8
 * and timing from the Enemy row. Update then counts down the lifetime, moves the enemy, and
 * attacks every attackTime seconds until attackCount runs out. Each attack adds
 * EnemyManager-computed damage and destroy amounts, and these totals are reported to EnemyManager
 * when the enemy escapes or is defeated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelriNex;
using UnityEngine;

public class EnemyTemplate : MonoBehaviour
{
    private EnemyManager EM;
    private CommonSetting CS;
    private DataManager DM;
    private SceneCreator SC;

    public string status = string.Empty;
    public float attackTime;
    public int attackCount;
    public int defaultAttackCount;
    public float lifetimer;
    private float attacktimer;
    public string[] weakWeapon;
    public float damage;
    public double destroy;
    public bool isUpdate;
    public float moveTime = 1f;
    public double defaultProd;
    public float defaultEnergy;
    public bool isMove;
    public float moveTimer;
    public float gx;
    public float gy;
    public float sx;
    public float sy;
    public double oneDestroy;

    private void Start()
    {
        EM = EnemyManager.Instance;
        CS = GetComponent<CommonSetting>();
        SC = SceneCreator.Instance;
        DM = DataManager.Instance;
        // These start-of-life values are what each attack is computed against, so later changes to
        // Prod or energy do not alter the enemy's hits.
        defaultProd = DM.Prod;
        defaultEnergy = DM.energy;
        isUpdate = false;
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        while (!DM.isLoadedAll)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // The GameObject's name must be the enemy's key in tableEnemy; column 8 is a
        // space-separated list of weapon keys.
        weakWeapon = DM.TableEnemyAt(gameObject.name)[8].Split(" "[0]);
        if (weakWeapon.Length == 0)
        {
            weakWeapon = new string[1];
            weakWeapon[0] = "Touch";
        }
        attacktimer = 0f;
        // Enemy row columns 1 to 3 give the seconds between attacks, the attack count and the
        // lifetime in seconds.
        attackTime = float.Parse(DM.tableSomething["Enemy"][1]);
        attackCount = int.Parse(DM.tableSomething["Enemy"][2]);
        lifetimer = float.Parse(DM.tableSomething["Enemy"][3]);
        defaultAttackCount = attackCount;
        isUpdate = true;
        status = "Disappear";

        Appear();
    }
    

    private void Update()
    {
        if (!isUpdate)
        {
            return;
        }
        // Move runs on frames where the truncated lifetime is a multiple of 10. For example, 20.7
        // truncates to 20 and moves, while 29.9 down to 21.0 does not, so movement comes in bursts
        // roughly every ten seconds.
        if ((int)lifetimer % 10 == 0)
        {
            Move();
        }
        lifetimer -= Time.deltaTime;
        if (attackCount > 0)
        {
            attacktimer += Time.deltaTime;
            if (attacktimer > attackTime)
            {
                Attack();
                attacktimer = 0f;
            }
        }
        if (lifetimer < 0f)
        {
            Disappear();
        }
    }

    public void Appear()
    {
        // The spawn position is a random x 20 units inside the base screen width and a random y
        // from 100 up to 439, since the integer Range excludes 440.
        CS.x = UnityEngine.Random.Range(20f, Global.BaseScreenWidth - 20f);
        CS.y = UnityEngine.Random.Range(100, 440);
        CS.z = -50f;
        status = "Appear";
    }

    public void Move()
    {
        if (!isMove)
        {
            moveTimer = 0f;
            isMove = true;
            gx = UnityEngine.Random.Range(0f, Global.BaseScreenWidth);
            gy = UnityEngine.Random.Range(100, 440);
            sx = CS.x;
            sy = CS.y;
        }
        moveTimer += Time.deltaTime;
        // Blends the start and goal points by moveTimer. With moveTime 1 and moveTimer 0.25, x is
        // 0.75·sx + 0.25·gx; the blend is only a straight line when moveTime is 1.
        CS.x = sx * (moveTime - moveTimer) + gx * moveTimer;
        CS.y = sy * (moveTime - moveTimer) + gy * moveTimer;
        CS.z = -50f;
        status = "Move";
        // When moveTimer passes 1 second the move ends, and the next Move call picks a new goal.
        if (moveTimer > 1f)
        {
            moveTimer = 0f;
            isMove = false;
        }
    }

    public void Attack()
    {
        // Damage and destroy accumulate over every attack, and the totals are what Disappear and a
        // defeat report.
        damage += EM.OnDamage(EM.key, defaultAttackCount, defaultEnergy);
        destroy += EM.OnDestroyed(EM.key, defaultAttackCount, defaultProd);
        // oneDestroy is set only on the first attack, while attackCount still equals its starting
        // value. Every popup shows that first-hit amount; for example, a first hit of 120.4 gives
        // "-120" on each later hit too.
        if (defaultAttackCount == attackCount)
        {
            oneDestroy = destroy;
        }
        attackCount--;
        GameObject damageObj = VelriNex.Util.CreateGameObject("Lib/EnemyManager/DamageTemplate", "DamageTemplate", transform);
        TextData textData = new TextData();
        textData.color = Color.red;
        textData.pos = transform.position;
        textData.mes = "-" + oneDestroy.ToString("N0");
        // The scene names are passed in the popup's VeilScene field.
        textData.VeilScene = new string[]
        {
            "PurchaseScene",
            "StatusScene"
        };
        damageObj.SendMessage("Init", textData);
    }

    public void Disappear()
    {
        // Until the first enemy has been defeated, an expired enemy does not leave; Update keeps
        // calling this every frame.
        if (!EM.isFirstBreak)
        {
            return;
        }
        status = "Disappear";

        EM.OnDisappear("逃げた", damage, destroy);
    }

    public void OnTouch()
    {
        // Touches outside ProdScene are ignored, so enemies can only be defeated by touch there.
        if (SC.nowScene.name != "ProdScene")
        {
            return;
        }
        status = "Defeat";
        EM.OnDisappear("倒した", damage, destroy, true);
        if (!EM.isFirstBreak)
        {
            EM.isFirstBreak = true;
        }
    }

    private bool CheckWeakWeapon(string str)
    {
        string key = string.Empty;
        // Takes the first weapon key contained in str. An empty key matches no entry, and a weapon
        // the enemy is not weak to does not defeat it, so false is returned.
        foreach (KeyValuePair<string, int> keyValuePair in DM.WeaponNum)
        {
            if (str.IndexOf(keyValuePair.Key) >= 0)
            {
                key = keyValuePair.Key;
                break;
            }
        }
        if (!DM.WeaponNum.ContainsKey(key) || Array.IndexOf(weakWeapon, key) < 0)
        {
            return false;
        }
        // A matching weapon with a count of 0 leaves the enemy alive; otherwise one is used up to
        // defeat it.
        if (DM.WeaponNum[key] > 0)
        {
            DM.WeaponNum[key]--;
            status = "Defeat";
            EM.OnDisappear("倒した", damage, destroy, true);
            if (!EM.isFirstBreak)
            {
                EM.isFirstBreak = true;
            }
            return true;
        }
        return false;
    }
}
