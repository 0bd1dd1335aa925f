// Stand-in for Unity's engine: a perspective camera (nothing is rendered; it maps screen pixels to rays and back). Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float aspectValue;
		bool aspectSet;

		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		// The first enabled camera of an active object tagged "MainCamera", else the first enabled camera of an active object.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Engine.FindObjects<Camera>())
				{
					if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		// Screen.width / Screen.height until set; a set value stays.
		public float aspect
		{
			get { return aspectSet ? aspectValue : (float)Screen.width / Math.Max(1, Screen.height); }
			set { aspectValue = value; aspectSet = true; }
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public void Render() { }

		// From the camera's position through the pixel (x right, y up, origin bottom-left).
		public Ray ScreenPointToRay(Vector3 _pos)
		{
			Transform t = transform;
			float tanY = (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0), tanX = tanY * aspect;
			float nx = 2f * _pos.x / Math.Max(1, pixelWidth) - 1f, ny = 2f * _pos.y / Math.Max(1, pixelHeight) - 1f;
			Vector3 dir = t.rotation * new Vector3(nx * tanX, ny * tanY, 1f);
			return new Ray(t.position, dir);
		}

		// Pixel x, pixel y (up) and z = distance along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 _p)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 d = _p - t.position;
			float x = Vector3.Dot(d, r * Vector3.right), y = Vector3.Dot(d, r * Vector3.up), z = Vector3.Dot(d, r * Vector3.forward);
			float tanY = (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0), tanX = tanY * aspect;
			float nx = x / (z * tanX), ny = y / (z * tanY);
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, z);
		}
	}
}
