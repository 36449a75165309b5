/*
 * Moves a falling sprite in a straight line toward a random point near the Stage object, then
 * fades it out and destroys it. It also flips between two sprites every half second. Stage must be
 * assigned before Start runs, and the sprites load from Resources by the GameObject's name with
 * the suffixes _0 and _1.
 */
using UnityEngine;

public class ProdObject : MonoBehaviour
{
    private CommonSetting CS;
    private CommonSetting SCS;
    public GameObject Stage;
    private Vector3 stagePos;
    private Vector3 direction;
    private float speed = 5f;
    private Color oldColor;
    private string path1;
    private string path2;
    private int cnt = 0;
    private Sprite sp1;
    private Sprite sp2;
    private SpriteRenderer SR;
    private float timer = 0f;
    private float alpha;
    private float animTimer = 0f;

    private void Start()
    {
        CS = GetComponent<CommonSetting>();

        float initX = UnityEngine.Random.Range(-10f, 490f);
        CS.x = initX;

        SCS = Stage.GetComponent<CommonSetting>();
        // The target is the stage position shifted by up to 30 units either way on x. The
        // direction aims 100 units above it on y and is normalised, so speed alone sets the step
        // length.
        float centerX = UnityEngine.Random.Range(-30f, 30f);
        stagePos = new Vector3(SCS.x + centerX, SCS.y, 0f);
        direction = new Vector3(stagePos.x - CS.x, stagePos.y - CS.y + 100f, 0f).normalized;
        speed = UnityEngine.Random.Range(2f, 5f);
        oldColor = gameObject.GetComponent<SpriteRenderer>().color;

        path1 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_0";
        path2 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_1";
        sp1 = Resources.Load<Sprite>(path1);
        sp2 = Resources.Load<Sprite>(path2);
        SR = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        Move();
        OnAnim();
    }

    private void Move()
    {
        // Once y drops below the stage y plus 50, movement stops and alpha falls by 3.5 per
        // second, so the object is destroyed after about 0.29 s.
        if (CS.y < stagePos.y + 50f)
        {
            timer += Time.deltaTime;
            alpha = 1f - 3.5f * timer;
            this.SR.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
            if (this.SR.color.a <= 0f)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            return;
        }
        // The step is speed units per frame, not scaled by Time.deltaTime, so the falling speed
        // depends on the frame rate.
        CS.x += direction.x * speed;
        CS.y += direction.y * speed;
    }

    private void OnAnim()
    {
        animTimer += Time.deltaTime;
        if (animTimer > 0.5f)
        {
            // cnt alternates the sprite on each 0.5 s tick, starting with the _0 sprite.
            if (cnt % 2 == 0)
            {
                SR.sprite = sp1;
                cnt++;
            }
            else
            {
                SR.sprite = sp2;
                cnt++;
            }
            animTimer = 0f;
        }
    }
}
