/*
 * Hands the idle game's progress over to NotificationManager when the app pauses and settles the
 * background result when it resumes. On pause it reads the NotificationInterval settings, builds
 * per-enemy strings, weapon counts and seven message texts, and passes them to NM.StartPause(true,
 * ...). It then records the pause time, clears isCalced and saves. On resume, Resume stops the
 * background run, fetches server time and waits for NM to publish its results. It then calls
 * OnBackGroundCalc, which applies those results only when the device and server intervals agree.
 * Both OnBackGroundCalc paths wait for DataManager.isLoadedAll before touching data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelriNex;
using UnityEngine;
using UnityEngine.UI;
using RENBENEX;

public class BackGroundManager : SMonoBehaviour<BackGroundManager>
{
    private static int background_interstitial_cnt = 0;

    int intervalCalc;
    int notification_interval;
    double backgroundSpeed;
    public bool isCalced;

    void Start()
    {
        isCalced = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        DataManager DM = DataManager.Instance;
        ServerManager SM = ServerManager.Instance;
        NotificationManager NM = NotificationManager.Instance;

        //中断
        if (pauseStatus)
        {
            if (DM == null || !DM.tableSomething.ContainsKey("NotificationInterval"))
            {
                return;
            }
            // Columns 2, 4 and 5 of the NotificationInterval row hold the notification interval,
            // the calculation interval and a speed factor; a missing or non-numeric cell makes
            // int.Parse or double.Parse throw inside the pause handler.
            notification_interval = int.Parse(DM.tableSomething["NotificationInterval"][2]);
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = double.Parse(DM.tableSomething["NotificationInterval"][5]);
            
            // The array has DM.enemyType slots but is filled once per tableEnemy entry, so
            // tableEnemy must not hold more entries than enemyType.
            string[] enemyInfo = new string[DM.enemyType];
            Debug.Log("enemyType: " + DM.enemyType + ", enemyCount: " + DM.tableEnemy.Count);
            int i = 0;
            foreach (KeyValuePair<string, string[]> pair in DM.tableEnemy)
            {
                // Each string is a 1-based position followed by enemy columns 7, 8 and 6, so the
                // first entry becomes "1,<col7>,<col8>,<col6>".
                enemyInfo[i] = "" + (i + 1) + "," + DM.TableEnemyAt(pair.Key)[7] + "," + DM.TableEnemyAt(pair.Key)[8] + "," + DM.TableEnemyAt(pair.Key)[6];
                Debug.Log("Device: enemyInfo[" + i + "]: " + enemyInfo[i]);
                i++;
            }

            // Weapon counts are copied in tableWeapon's enumeration order, and OnBackGroundCalc
            // reads them back in that same order.
            NM.weaponNums = new int[DM.tableWeapon.Count];
            int j = 0;
            foreach (KeyValuePair<string, string[]> pair in DM.tableWeapon)
            {
                NM.weaponNums[j] = DM.weaponNum[pair.Key];
                Debug.Log("Device: weaponNum[" + j + "]: " + NM.weaponNums[j]);
                j++;
            }

            string[] message = new string[7];
            // Columns 1 to 7 of the BackGroundMessage row become message[0] to message[6]; the row
            // must have at least eight columns.
            message[0] = DM.tableSomething["BackGroundMessage"][1];
            message[1] = DM.tableSomething["BackGroundMessage"][2];
            message[2] = DM.tableSomething["BackGroundMessage"][3];
            message[3] = DM.tableSomething["BackGroundMessage"][4];
            message[4] = DM.tableSomething["BackGroundMessage"][5];
            message[5] = DM.tableSomething["BackGroundMessage"][6];
            message[6] = DM.tableSomething["BackGroundMessage"][7];
            for (int m = 0; m < message.Length; m++)
            {
                Debug.Log(message[m]);
            }

            Debug.Log("Device: maxprod: " + DM.maxprod + ", speed: " + backgroundSpeed * DM.sumSpeed + ", prod: " + DM.Prod + ", energy: " + DM.energy + ", damage: " + DM.damage);
            // The speed handed over is the table's backgroundSpeed multiplied by DM.sumSpeed, not
            // DM.Speed, which Resume passes instead.
            NM.StartPause(true, NM.weaponNums, notification_interval, DM.maxprod, backgroundSpeed * DM.sumSpeed, DM.Prod, DM.energy, DM.damage, Global.isTwoParamater, enemyInfo, message);

            // The pause time is derived from the last server-based resume time plus DM.OnAppTime;
            // Resume resets OnAppTime to 0 whenever it gets a server time.
            DM.onPauseTime = DM.onResumeTime + DM.OnAppTime;
            Debug.Log("Device: onPause: " + DM.onPauseTime);
            // Stays false until OnBackGroundCalc finishes the settlement with apply true.
            isCalced = false;
            DM.isQuitBack = "true";
            DM.SaveSaveData();
            Memorizer.Save(false); //オートセーブ
        }
        else
        {
            StartCoroutine(Resume());
        }
    }

    private IEnumerator Resume()
    {
        DataManager DM = DataManager.Instance;
        ServerManager SM = ServerManager.Instance;
        NotificationManager NM = NotificationManager.Instance;

        // Calling StartPause with false and null enemy data and messages ends the background run
        // before the server time is requested.
        NM.StartPause(false, NM.weaponNums, notification_interval, DM.maxprod, DM.Speed, DM.Prod, DM.energy, DM.damage, Global.isTwoParamater, null, null);
        SM.isShowError = false;
        yield return StartCoroutine(SM.GetNowTime());
        // Without a usable server time the settlement falls back to the non-applying path.
        if (SM.time != string.Empty && SM.time != null)
        {
            Debug.Log("Device: onResume: " + double.Parse(SM.time));
            DM.onResumeTime = double.Parse(SM.time);
            DM.OnAppTime = 0;
            Debug.Log("Device: Server BackGroundInterval: " + (DM.onResumeTime - DM.onPauseTime));
            DM.isQuitBack = "false";
            // This polls every 0.1 s with no timeout, so the coroutine stays here until
            // NotificationManager sets isSetBackParamater.
            while (!NotificationManager.Instance.isSetBackParamater)  {
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log("Device Device BackGroundInterval: " + NM.background_interval);
            Debug.Log("Device ServerTime - DeviceTime = " + (DM.onResumeTime - DM.onPauseTime - NM.background_interval));

            // The results are rejected when the device interval exceeds the server interval by 60
            // or more, or the device interval is -60 or less. Example: device 400 against server
            // 300 gives 100, which is rejected; device 320 against server 300 gives 20, which is
            // applied. A device interval shorter than the server's is not checked here.
            if (NM.background_interval - (DM.onResumeTime - DM.onPauseTime) >= 60 || NM.background_interval <= -60)
            {
                yield return StartCoroutine(OnBackGroundCalc(null, 0, 0, 0, 0f, null, false));
            }
            else
            {
                yield return StartCoroutine(OnBackGroundCalc(NM.weaponNums, NM._prod, NM._sumprod, NM._maxprod, NM._energy, NM.log, true));
            }
        }
        else
        {
            DM.isQuitBack = "false";
            yield return StartCoroutine(OnBackGroundCalc(null, 0, 0, 0, 0f, null, false));
        }
    }

    /// <summary>
    /// With apply true, applies the background results: prod, energy, weapons and the enemy log.
    /// With apply false, it applies nothing and isCalced stays false.
    /// </summary>
    public IEnumerator OnBackGroundCalc(int[] weaponNums, double prod, double sumprod, double maxprod, float energy, List<string> log, bool apply)
    {
        DataManager DM;
        while (true)
        {
            DM = DataManager.Instance;
            if (DM.isLoadedAll)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Prod and energy before the settlement are kept only for the difference logs at the end.
        double oldProd = DM.Prod;
        float oldEnergy = DM.energy;
        string[] statusData = { "逃げた", "倒した" };

        Debug.Log("Device: prod, sumprod, maxprod, energy, log, apply: " + prod + "," + sumprod + "," + maxprod + "," + energy + "," + log + "," + apply);
        if (apply)
        {
            Debug.Log("Device: バックグラウンドに行く前の数 :" + oldProd);
            Debug.Log("Device: バックグラウンドに行く前の体力 :" + oldEnergy);

            // Prod, energy and maxprod are replaced by the background values, while sumprod is
            // added to.
            DM.Prod = prod;
            DM.sumprod += sumprod;
            DM.energy = energy;
            int i = 0;
            foreach (KeyValuePair<string, string[]> pair in DM.tableWeapon)
            {
                // weaponNums must hold one value per tableWeapon entry, in the same order used on pause.
                DM.WeaponNum[pair.Key] = weaponNums[i++];
                Debug.Log("Device: WeaponNum[" + pair.Key + "]: " + DM.weaponNum[pair.Key]);
            }
            DM.maxprod = maxprod;
            if (log != null)
            {
                foreach (string text in log)
                {
                    // Each log line has the form "id|damage destroy|status", where status 0 or 1
                    // picks the label in statusData. Example: "3|12.5 1234.56|1" is pushed as
                    // "doku3" with the second label, damage 12.5 and destroy 1234.6.
                    string[] fields = text.Split("|"[0]);
                    float damage = float.Parse(fields[1].Split(" "[0])[0]);
                    double rawDestroy = double.Parse(fields[1].Split(" "[0])[1]);
                    // Destroy is rounded to one decimal by formatting with N1 and parsing back, so
                    // the totals add the rounded value.
                    string destroy = rawDestroy.ToString("N1");
                    double roundedDestroy = double.Parse(destroy);
                    if (Global.isTwoParamater)
                    {
                        // Damage is stored and added to enemyDamage only in two-parameter mode;
                        // otherwise the log entry gets 0 damage.
                        DM.logID = DM.PushEnemyLog("doku" + fields[0], statusData[int.Parse(fields[2])], damage, roundedDestroy);
                        DM.enemyDamage += damage;
                        DM.enemyDestroy += roundedDestroy;
                    }
                    else
                    {
                        DM.logID = DM.PushEnemyLog("doku" + fields[0], statusData[int.Parse(fields[2])], 0f, roundedDestroy);
                        DM.enemyDestroy += roundedDestroy;
                    }
                    DM.CountEncountEnemy();
                    // Only status 1 entries count as broken enemies, while every entry counts as
                    // encountered.
                    if (int.Parse(fields[2]) == 1)
                    {
                        DM.BreakEnemyOnBack();
                    }
                    Debug.Log("Device: enemyLog : " + text);
                    DM.nowID = 0;
                }
            }
        }
        else
        {
            // This path re-reads the interval settings and derives an elapsed time from server
            // pause and resume times plus column 6, but changes no saved values.
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = double.Parse(DM.tableSomething["NotificationInterval"][5]);
            double background_time = DM.onResumeTime - DM.onPauseTime;
            Debug.Log("backgroundSpeed: " + backgroundSpeed);
            Debug.Log("OnResumeTime: " + DM.onResumeTime);
            Debug.Log("OnPauseTime:" + DM.onPauseTime);
            Debug.Log("backgrond_time" + background_time);
            Debug.Log("時間経過デバッグ用: " + int.Parse(DM.tableSomething["NotificationInterval"][6]));
            int i = (int)(background_time + int.Parse(DM.tableSomething["NotificationInterval"][6]));
            int j = i / intervalCalc;
            j = 0;
            // Leaving here also skips HideIndicator, so the indicator is left as it was.
            yield break;
        }
        FilterManager.Instance.HideIndicator();
        // Only reached after a successful settlement with apply true.
        isCalced = true;

        Debug.Log("Device: バックグラウンドで増えた数: " + (DM.Prod - oldProd));
        Debug.Log("Device: バックグラウンドから戻った時の数: " + DM.Prod);
        Debug.Log("Device: バックグラウンドで減った体力 :" + (oldEnergy - DM.energy));
        Debug.Log("Device: バックグラウンドから戻った時の体力 :" + DM.energy);
    }
}
