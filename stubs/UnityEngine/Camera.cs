// Stand-in for the Unity engine: Camera (orthographic projection only, no rendering).
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Player.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect, pw = rect.width * Screen.width, ph = rect.height * Screen.height;
			return new Vector3(rect.x * Screen.width + ((p.x - c.x) / w + 1) * pw / 2, rect.y * Screen.height + ((p.y - c.y) / h + 1) * ph / 2, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect, pw = rect.width * Screen.width, ph = rect.height * Screen.height;
			return new Vector3(c.x + ((s.x - rect.x * Screen.width) * 2 / pw - 1) * w, c.y + ((s.y - rect.y * Screen.height) * 2 / ph - 1) * h, c.z + s.z);
		}
		/// <summary>
		/// The ray always points along world z here; Unity uses the camera's forward direction.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), new Vector3(0, 0, 1)); }
	}
}
