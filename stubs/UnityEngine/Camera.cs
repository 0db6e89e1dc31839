// Stand-in for the Unity engine's Camera: perspective and orthographic projection onto the Screen, nothing drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>Half the view's height at distance 1 (perspective) or in world units (orthographic).</summary>
		float HalfHeight => orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		/// <summary>Pixels from the bottom-left corner; z is the distance along the view.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? HalfHeight : HalfHeight * p.z;
			return new Vector3((p.x / (h * aspect) * 0.5f + 0.5f) * Screen.width, (p.y / h * 0.5f + 0.5f) * Screen.height, p.z);
		}

		/// <summary>The ray from the near plane through a screen point (z is ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = HalfHeight, nx = (position.x / Screen.width * 2 - 1) * h * aspect, ny = (position.y / Screen.height * 2 - 1) * h;
			Quaternion rot = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + rot * new Vector3(nx, ny, nearClipPlane), rot * Vector3.forward);
			Vector3 d = new Vector3(nx, ny, 1);
			return new Ray(transform.position + rot * (d * nearClipPlane), rot * d);
		}
	}
}
