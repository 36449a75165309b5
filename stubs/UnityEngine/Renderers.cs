// Stand-in for the Unity engine: renderers, TextMesh, Animator, AudioSource; they hold what the screen would show, draw and play nothing.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleCenter = 4 }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
	}

	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop, playOnAwake = true;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}
}
