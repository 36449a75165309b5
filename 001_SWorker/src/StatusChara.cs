/*
 * Shows the player character, whose stage comes from DM.charaLevel as an index into the keys of
 * tableCharaStatus in enumeration order. Once data is loaded, Update compares Prod with column 3
 * of the current stage. Reaching it raises the level, capped at the last stage, and reloads the
 * sprite; below it, the sprite grows with Prod. OnTouch opens a popup with columns 1 and 2, and
 * ReSet returns to stage 0.
 */
using System.Collections;
using System.Collections.Generic;
using VelriNex;
using UnityEngine;

public class StatusChara : SMonoBehaviour<StatusChara>
{
    private DataManager DM;
    private ServerManager SM;
    public bool isUpdate = false;
    private BoxCollider2D BC2D;
    public List<string> key;
    public float diffSize;
    public string path;

    private void Start()
    {
        DM = DataManager.Instance;
        SM = ServerManager.Instance;
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        while (!DM.isLoadedAll)
        {
            yield return new WaitForSeconds(0.1f);
        }

        key = new List<string>();
        foreach (KeyValuePair<string, string[]> keyValuePair in DM.tableCharaStatus)
        {
            key.Add(keyValuePair.Key);
        }

        isUpdate = true;
        // Index 0 is the first key in the dictionary's enumeration order, so stage order follows
        // tableCharaStatus's enumeration order.
        gameObject.name = key[DM.charaLevel];
    }

    private void Update()
    {
        if (!isUpdate)
        {
            return;
        }
        if (!DM.isLoadedAll)
        {
            return;
        }
        Vector3 localScale = transform.localScale;
        double threshold = double.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);
        if (DM.Prod >= threshold)
        {
            // At the last stage the level stays put, but the name and sprite are set again on
            // every frame that Prod stays at or above the threshold.
            if (DM.charaLevel < DM.tableCharaStatus.Count - 1)
            {
                DM.charaLevel++;
            }
            gameObject.name = key[DM.charaLevel];
            path = "ProdScene/StatusChara/" + gameObject.name + ".png";
            gameObject.GetComponent<SpriteSetting>().SetSprite(path, true);
        }
        else {
            // Stage 0 keeps its scale, so growth only applies from stage 1 up.
            if (DM.charaLevel == 0) {
                return;
            }
            localScale = this.transform.localScale;
            // Scale is 1 plus diffSize times the progress ratio, capped at 2. Example: diffSize
            // 0.5, Prod 600 and threshold 1000 give 1.3.
            localScale.x = this.diffSize * (float)(DM.Prod / threshold) + 1f > 2.0 ? 2.0f : this.diffSize * (float)(DM.Prod / threshold) + 1f;
            localScale.y = this.diffSize * (float)(DM.Prod / threshold) + 1f > 2.0 ? 2.0f : this.diffSize * (float)(DM.Prod / threshold) + 1f;
            this.transform.localScale = localScale;
        }
    }

    public void OnTouch()
    {
        // The popup gets the stage's column 1, column 2 on a new line, an empty third field and
        // "false", along with the sprite path currently set.
        string[] data = {
            DM.tableCharaStatus[key[DM.charaLevel]][1],
            "\n" + DM.tableCharaStatus[key[DM.charaLevel]][2],
            string.Empty,
            "false" };
        string path = gameObject.GetComponent<SpriteSetting>().path;
        PopupInit.Instance.OnPopupUpdate(data,path);
    }

    public void ReSet()
    {
        DM.charaLevel = 0;
        gameObject.name = key[DM.charaLevel];
        path = "ProdScene/StatusChara/" + gameObject.name + ".png";
        gameObject.GetComponent<SpriteSetting>().SetSprite(path, true);
    }
}
