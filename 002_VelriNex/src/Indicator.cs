/*
 * Shows a persistent loading spinner while isUse is true and hides it otherwise. Init lazily maps
 * child objects by name, so children named "Indicator" and "IndicatorBG" must exist, and it loads
 * img1 to img8 from Resources/Image/Indicator. Each frame, Update toggles both renderers and the
 * background's Collider2D to match isUse, and while in use steps the sprite every 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using VelriNex;

public class Indicator : MonoBehaviour
{
    // GameObject
    private Dictionary<string, GameObject> obj;
    // Instance
    public static Indicator instance;
    // Private
    private Sprite[] sprites;
    SpriteRenderer sr;
    // フレーム単位の時間
    private float timer = 0;
    // アニメーション画像数（0からスタート）
    private int animeCnt = 0;
    private int loopCnt = 8;
    public bool isUse;

    void Awake()
    {
        // A second copy destroys itself, so the first one stays the one registered in instance.
        if (instance != null)
        {
            Destroy(gameObject); // Indicatorがすでに存在しているなら実行できない
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        isUse = false;
    }

    void Init()
    {
        obj = new Dictionary<string, GameObject>();
        foreach (Transform child in transform)
        {
            // Duplicate child names would make Add throw, so each child needs a unique name.
            obj.Add(child.gameObject.name, child.gameObject);
        }
        sr = obj["Indicator"].GetComponent<SpriteRenderer>();
        sprites = new Sprite[loopCnt + 1];
        for (var i = 0; i < loopCnt; i++)
        {
            sprites[i] = Resources.Load<Sprite>("Image/Indicator/img" + (i + 1));
        }
        animeCnt = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isUse)
        {
            if (obj == null)
            {
                Init();
            }
            obj["Indicator"].GetComponent<Renderer>().enabled = false;
            obj["IndicatorBG"].GetComponent<Renderer>().enabled = false;
            obj["IndicatorBG"].GetComponent<Collider2D>().enabled = false;
            return;
        }
        if (obj == null)
        {
            Init();
        }
        obj["Indicator"].GetComponent<Renderer>().enabled = true;
        obj["IndicatorBG"].GetComponent<Renderer>().enabled = true;
        obj["IndicatorBG"].GetComponent<Collider2D>().enabled = true;

        // Frames advance once at least 0.1 seconds has built up, and the timer then resets to 0.
        // With 8 frames, a full loop takes about 0.8 seconds.
        timer += Time.deltaTime;
        if (timer < 0.1f)
        {
            return;
        }

        sr.sprite = sprites[animeCnt];
        animeCnt++;
        if (animeCnt >= loopCnt)
        {
            animeCnt = 0;
        }
        timer = 0;
    }
}
