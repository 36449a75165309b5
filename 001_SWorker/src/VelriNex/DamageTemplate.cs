/*
 * TextData carries a floating message's text, position, color and optional scene names.
 * DamageTemplate places the message with z lowered by 2, then raises it and lowers its alpha by
 * 0.01 each frame. It is destroyed after about 100 frames, after 5 seconds, or as soon as the
 * current scene matches a VeilScene name.
 */
using UnityEngine;

namespace VelriNex
{
	public class TextData
	{
		public string mes = "";
		public Vector3 pos = new Vector3(0,0,0);
		public Color color = new Color(1,1,1,1);
		public string[] VeilScene = null;
	}
}

public class DamageTemplate : MonoBehaviour {
	public TextMesh[] textMeshs;
	float x;
	float y;
	float z;
	float a;
	float t;
	Color col;

	private void Init(ref VelriNex.TextData data){
		x = data.pos.x;
		y = data.pos.y;
		z = data.pos.z - 2;
		a = 1.0f; t = 1.0f;
		col = data.color;
		textMeshs [0].color = col;
		foreach(TextMesh tm in textMeshs){
			tm.text = data.mes;
		}
		GameObject.Destroy (gameObject,5.0f);
		if(data.VeilScene != null){
			m_veilScene = data.VeilScene;
		}
	}

	string[] m_veilScene;

	void Update () {
		y += 0.01f;
		a -= 0.01f;

		if (a <= 0) {
			GameObject.Destroy (gameObject);
		}

		if(m_veilScene != null){
			for(int i=0; i<m_veilScene.Length; i++){
				if(SceneCreator.Instance.nowScene.name == m_veilScene[i]){
					GameObject.Destroy (gameObject);
					break;
				}
			}

		}

	
		// The first mesh keeps the data color and the others are black, all sharing the fading
		// alpha.
		for(int i=0;i < textMeshs.Length; i++){
			if(i == 0){
				textMeshs[i].color = new Color (col.r, col.g, col.b, a);
			}else{
				textMeshs[i].color = new Color (0, 0, 0, a);
			}
		}

		transform.position = new Vector3(x, y, z); 

	}
}
