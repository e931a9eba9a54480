// Stands in for UnityEngine.Camera: projection between screen, viewport and world (nothing is drawn).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Maps points between screen pixels, viewport fractions and world space, using the camera's
	/// transform, its field of view or orthographic size, and its pixel rect on the screen; main
	/// scans the host's camera list.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
		public float orthographicSize { get; set; } = 5;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		// The first enabled camera tagged MainCamera on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (var c in Host.cameras)
					if (c.enabled && !c.destroyed && c.go.Live && c.go.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera => main;

		Rect Pixels => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		float Aspect { get { var p = Pixels; return p.height > 0 ? p.width / p.height : 1; } }
		float TanHalf => MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = Pixels;
			float vx = (position.x - p.x) / p.width * 2 - 1, vy = (position.y - p.y) / p.height * 2 - 1;
			Transform t = transform;
			Quaternion q = t.rotation;
			if (orthographic)
			{
				Vector3 local = new Vector3(vx * orthographicSize * Aspect, vy * orthographicSize, nearClipPlane);
				return new Ray(t.position + q * local, q * Vector3.forward);
			}
			Vector3 dir = new Vector3(vx * TanHalf * Aspect, vy * TanHalf, 1);
			return new Ray(t.position + q * (dir * nearClipPlane), q * dir);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			float sx = orthographic ? orthographicSize * Aspect : l.z * TanHalf * Aspect;
			float sy = orthographic ? orthographicSize : l.z * TanHalf;
			return new Vector3((l.x / sx + 1) * 0.5f, (l.y / sy + 1) * 0.5f, l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = Pixels;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			var c = (Camera)src;
			fieldOfView = c.fieldOfView; nearClipPlane = c.nearClipPlane; farClipPlane = c.farClipPlane;
			orthographic = c.orthographic; orthographicSize = c.orthographicSize; rect = c.rect;
		}
	}
}
