/*
 * Loads a sprite into this object's SpriteRenderer from a path built from the object hierarchy,
 * after the server manager has initialised. Common and dynamic sprites keep the path set on the
 * component. Other sprites derive it from the parent's SpriteSetting path, from a fixed
 * parent-name list, or from the current scene. SetSprite can also be called directly to swap the
 * sprite and rebuild the collider.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class SpriteSetting : SMonoBehaviour<SpriteSetting>
{
	public bool isPivotCenter = true;
	public bool isAutoAddCollision = true;
	private DataManager DM;
	private bool isAddSprite;
	public bool isDynamicSprite;
	public bool isCommonSprite;
	public string path;
	private Sprite sp;

	void Start ()
	{
		DM = DataManager.Instance;
		StartCoroutine (Init ());
	}

	public IEnumerator Init ()
	{
		// Polls every 0.1 seconds, so no sprite is loaded before the server manager is
		// initialised.
		while (!ServerManager.Instance.isServerInited) {
			yield return new WaitForSeconds (0.1f);
		}
		if (!isCommonSprite && !isDynamicSprite) {
			if (transform.parent != null) {
				if (transform.parent.GetComponent<SpriteSetting> () != null) {
					path = transform.parent.GetComponent<SpriteSetting> ().path;
					// A parent path such as "ProdScene/Panel.png" with child "Icon" becomes
					// "ProdScene/Panel/Icon.png". Stripping 4 characters assumes ".png" is the
					// ending.
					if (path.IndexOf (".png") >= 0) {
						path = path.Substring (0, path.Length - 4) + "/" + gameObject.name + ".png";
					} else {
						path = path + "/" + gameObject.name + ".png";
					}
				} else {
					SceneCreator SC = SceneCreator.Instance;
					if (transform.parent.gameObject.name == "Debugger"
					    || transform.parent.gameObject.name == "Popup"
					    || transform.parent.gameObject.name == "Renew"
						|| transform.parent.gameObject.name == "SceneSelect"
					    || transform.parent.gameObject.name == "ScoreBoard") {
						path = "CommonScene/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";						
					} else if (transform.parent.gameObject.name == "EnemyManager") {
						// Appends rather than assigns, so with an empty path this yields
						// "ProdScene/EnemyManager/<name>.png".
						path += "ProdScene" + "/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";						
					}else {
						path = SC.nowScene.name + "/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";						
					}
				}
			} else {
				// A root object uses its bare name with no ".png" suffix.
				path = gameObject.name;
			}
		}

		if (GetComponent<SpriteRenderer> () != null) {
			isAddSprite = true;
		}
		// Nothing is loaded without a SpriteRenderer or with an empty path.
		if (path != string.Empty && isAddSprite) {
			SetSprite (path, isPivotCenter, isAutoAddCollision);
		}
	}

	public void SetSprite (string path, bool isCenter = true, bool isAddCollison = false)
	{
		// "A/B/Icon.png" maps to "A/B.png", so an Icon child shares its parent folder's image.
		path = path.Replace ("/Icon.png", ".png");
		Vector2 pivot;
		if (isCenter) {
			pivot = new Vector2 (0.5f, 0.5f);
		} else {
			// Vector2.up is (0,1), which places the pivot at the sprite's top-left corner.
			pivot = Vector2.up;
		}
		gameObject.GetComponent<SpriteRenderer> ().sprite = Util.GetSprite (path, pivot);
		// The old collider is removed so the new BoxCollider2D sizes itself to the new sprite.
		if (isAddCollison) {
			if (gameObject.GetComponent<BoxCollider2D>() != null) {
				Destroy(gameObject.GetComponent<BoxCollider2D>());
			}
			gameObject.AddComponent<BoxCollider2D> ();
		}
	}
}
