// Stand-in for the Unity engine: assets (Sprite, Texture2D, TextAsset, AudioClip); images keep their size, no pixels.
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum FilterMode { Bilinear = 1, Trilinear }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Takes the size from a PNG header (IHDR).
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is read here; Unity also accepts JPG data. Anything without a PNG
			// signature gives false and leaves the size unchanged.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
		// A blank placeholder for an image whose art is missing.
		internal static Sprite Blank(string name)
		{
			return Create(new Texture2D(16, 16) { name = name }, new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
		public string text
		{
			get { int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(data, bom, data.Length - bom); }
		}
		public override string ToString() { return text; }
	}

	public class AudioClip : Object { }
}
