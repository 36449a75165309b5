/*
 * Moves a small sprite that is thrown toward a point above the stage, then shrinks, swaps between
 * two frames, and fades out once it falls back down. Start scales the force randomly and applies
 * it once; Update tracks the highest point reached to detect the fall.
 */
using UnityEngine;

public class Kobito : MonoBehaviour
{
	public float force;
	public GameObject Stage;
	Vector3 stagePos = new Vector3 (0, 2, 0);
	float topY = -100;
	float timer = 0;
	public bool isTop;
	SpriteRenderer SR;
	Color oldColor;
	float alpha;
	float r;
	string path1, path2;
	Sprite sp1, sp2;
	int cnt = 0;
	float animTimer;

	// Use this for initialization
	void Start ()
	{
		r = Random.Range (0.8f, 1f);
		force = r * force;
		SR = GetComponent<SpriteRenderer> ();
		oldColor = SR.color;
		// The x distance is quartered before normalizing, so the throw leans upward.
		Vector2 vec = new Vector2 ((stagePos.x - transform.position.x) / 4, stagePos.y - transform.position.y).normalized;
		GetComponent<Rigidbody2D> ().AddForce (new Vector2 (vec.x * force, vec.y * force));
		path1 = "ProdScene/TouchProd/DataFile/" + name + "_0";
		path2 = "ProdScene/TouchProd/DataFile/" + name + "_1";
		sp1 = Resources.Load<Sprite> (path1);
		sp2 = Resources.Load<Sprite> (path2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		OnAnim ();
		transform.localScale = new Vector3 (transform.localScale.x * 0.985f, transform.localScale.y * 0.985f, transform.localScale.z);
		if (transform.position.y >= topY) {
			topY = transform.position.y;
		} else {
			isTop = true;
		}
		if (isTop) {
			// After the peak, once y is at or below 1, alpha drops by 10 per second, so the sprite
			// is destroyed about 0.1 s later.
			if (transform.position.y <= 1.0f) {
				timer += Time.deltaTime;
				alpha = 1f - 10 * timer;
				SR.color = new Color (oldColor.r, oldColor.g, oldColor.b, alpha);
				if (SR.color.a <= 0) {
					Destroy (gameObject);
				}
			}
		}
	}

	void OnAnim (){
		animTimer += Time.deltaTime;
		if(animTimer > 0.3f){
			if(cnt%2 == 0){
				SR.sprite = sp1;
				cnt ++;
			}else{
				SR.sprite = sp2;
				cnt ++;
			}
			animTimer = 0;
		}
	}
}
