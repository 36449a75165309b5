/*
 * Drives a persistent story sequence. ChangeStoryScene loads the "Story" scene and sets a flag, so
 * that Update calls StartStory with the saved number once that scene is loaded. StartStory
 * instantiates the background, banner, story image, scrolling text, skip button and two filters as
 * children, loads the numbered sprites and sets the text's CS.y to its lower bound. Update then
 * decreases CS.y by 1 per frame until it reaches topY. OnSlide lets drags move it within the same
 * range, and OnEndStory destroys the instances.
 */
using UnityEngine;

public class StoryManager: SMonoBehaviour<StoryManager>
{
    public GameObject story;
    public GameObject Text;
    public GameObject skipButton;
    public GameObject BG;
    public GameObject Banner;
    public GameObject Filter0;
    public GameObject Filter1;
    TextMesh TM;
    bool isStart = false;
    CommonSetting CS;
    bool isTransStory = false;
    #region 追加規定変数
    //画面の上端・下端のY座標
    private float topY = 145f;
    /// <summary>
    /// StartStory overwrites both bounds before scrolling begins.
    /// </summary>
    private float bottomY = 800f;
    private bool isStop = false;
    GameObject st;
    GameObject t;
    GameObject bt;
    GameObject bg;
    GameObject bn;
    GameObject filter0;
    GameObject filter1;
    int storyNum;
    private float dummy; //yの一時的な保存
    #endregion
    //==============================
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Everything here, including the deferred story start, waits until Story is the loaded
        // scene.
        if (Application.loadedLevelName != "Story")
            return;

        if (isStart)
        {
            if (!isStop)
            {
                // Auto-scroll moves only within (topY, bottomY]. Once CS.y is at or below topY it
                // stops until the next StartStory.
                if (CS.y > topY && CS.y <= bottomY)
                {
                    CS.y -= 1;
                }
                if (CS.y <= topY)
                {
                    isStop = true;
                }
            }
        }

        if (isTransStory && Application.loadedLevelName == "Story")
        {
            isTransStory = false;
            StartStory(storyNum);
        }
    }

    public void StartStory(int num)
    {
        bg = Instantiate(BG) as GameObject;
        bg.transform.parent = transform;
        bg.SetActive(true);
        bn = Instantiate(Banner) as GameObject;
        bn.transform.parent = transform;
        bn.SetActive(true);

        st = Instantiate(story) as GameObject;
        st.transform.parent = transform;
        st.GetComponent<SpriteSetting>().SetSprite("StoryScene/story" + num + ".png", true);
        st.SetActive(true);
        t = Instantiate(Text) as GameObject;
        t.transform.parent = transform;
        t.GetComponent<SpriteSetting>().SetSprite("StoryScene/text" + num + ".png", true);
        t.SetActive(true);

        if (num == 1 || num == 2)
        {
            t.transform.FindChild("bt_start").gameObject.SetActive(false);
        }

        CS = t.GetComponent<CommonSetting>();
        bt = Instantiate(skipButton) as GameObject;
        bt.transform.parent = transform;
        bt.SetActive(true);

        filter0 = Instantiate(Filter0) as GameObject;
        filter0.transform.parent = transform;
        filter0.SetActive(true);
        filter1 = Instantiate(Filter1) as GameObject;
        filter1.transform.parent = transform;
        filter1.SetActive(true);

        SpriteRenderer SR = t.GetComponent<SpriteRenderer>();
        // Scroll range: the top is fixed at -300 and the bottom sits 400 above the text sprite's
        // rect center y. For example, a 600-tall rect at y = 0 has a center of 300, giving bottomY
        // = 700.
        topY = -300f;
        bottomY = SR.sprite.rect.center.y + 400;

        //初期y座標の値を下端に設定
        CS.y = bottomY;
        isStart = true;
        isStop = false;
        SoundManager.Instance.PlayBGM(0);
    }

    //次のシーンへ　シーン変更前に呼ぶ
    public void OnEndStory()
    {
        isTransStory = false;
        Destroy(st);
        Destroy(t);
        Destroy(bt);
        Destroy(bg);
        Destroy(filter0);
        Destroy(filter1);
        Destroy(bn);
    }

    public void ChangeStoryScene(int num)
    {

        Application.LoadLevel("Story");
        isTransStory = true;
        storyNum = num;
    }

    //ドラック(スライド)のAPI となる情報
    //dyに　Tween座標変化の値を入れる
    public void OnSlide(float dy)
    {
        // A drag is applied only if the resulting y stays within [topY, bottomY]. A drag that
        // would overshoot is dropped entirely rather than clamped.
        dummy = CS.y - dy;

            if (dummy >= topY && dummy <= bottomY)
            {
                CS.y -= dy;
            }
    }
}
