// Stand-in for Unity's Camera: an orthographic camera at its transform that maps screen pixels to the world and back.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Half the height of the view, in world units.
		public float orthographicSize { get; set; } = 5f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The first enabled camera on an active object tagged "MainCamera", as Unity finds it.
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
					.SelectMany(go => go.components.OfType<Camera>()).FirstOrDefault(c => Alive(c) && c.enabled);
			}
		}

		// Screen (0, 0) is the bottom left, (Screen.width, Screen.height) the top right; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth,
				(position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation.Rotate(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			Vector3 local = transform.rotation.Inverse().Rotate(position - transform.position);
			return new Vector3((local.x / halfWidth + 1f) / 2f * Screen.width,
				(local.y / halfHeight + 1f) / 2f * Screen.height, local.z);
		}
	}
}
