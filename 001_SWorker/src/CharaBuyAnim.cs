/*
 * Each time the object is enabled, scatters the effect pieces from the local origin with random
 * forces and random colors. After one second of frame time it deactivates its own object, so the
 * next enable replays the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaBuyAnim : MonoBehaviour
{

    public GameObject[] objEffects;

    public float animTimer = 0f;

    void OnEnable()
    {
        foreach (GameObject obj in objEffects)
        {

            //Position
            obj.transform.localPosition = new Vector3(0, 0, 0);

            //Force
            Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
            // Upward bias: vertical force lies between 0 and 200, horizontal force between -100
            // and 100.
            rb.AddForce(new Vector2(Random.Range(-100f, 100f), Random.Range(-100f, 100f) + 100f));

            //Random Color
            Image im = obj.GetComponent<Image>();
            im.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));

        }

        animTimer = 1f;
    }

    void Update()
    {
        if (animTimer > 0f)
        {
            animTimer -= Time.deltaTime;

            if (animTimer <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

}
