// Stand-in for Unity's Camera: holds its settings and does the real projection maths (perspective or orthographic, from the camera's transform) for the World/Screen/Viewport conversions. Nothing is drawn: Render only clears the target texture.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		private bool m_CustomAspect;
		private float m_Aspect;
		private bool m_CustomProjection;
		private Matrix4x4 m_Projection;
		private bool m_CustomWorldToCamera;
		private Matrix4x4 m_WorldToCamera;

		// The enabled cameras of active GameObjects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (Camera cam in FindObjectsOfType<Camera>())
					if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy)
						result.Add(cam);
				return result.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in allCameras)
					if (cam.gameObject.tag == "MainCamera")
						return cam;
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_CustomAspect)
					return m_Aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set
			{
				m_Aspect = value;
				m_CustomAspect = true;
			}
		}

		public void ResetAspect() { m_CustomAspect = false; }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_CustomProjection)
					return m_Projection;
				if (orthographic)
				{
					float h = orthographicSize, w = orthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				m_Projection = value;
				m_CustomProjection = true;
			}
		}

		public void ResetProjectionMatrix() { m_CustomProjection = false; }

		// World to camera space: Unity's camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (m_CustomWorldToCamera)
					return m_WorldToCamera;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.Rotate(Quaternion.Inverse(transform.rotation)) * Matrix4x4.Translate(-transform.position);
			}
			set
			{
				m_WorldToCamera = value;
				m_CustomWorldToCamera = true;
			}
		}

		public void ResetWorldToCameraMatrix() { m_CustomWorldToCamera = false; }

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = clip.w != 0f ? clip.w : 1e-7f;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, vz = -position.z;
			Matrix4x4 p = projectionMatrix;
			// Solves P * (x, y, vz, 1) = w * (nx, ny, ., 1) for the camera-space x and y.
			float a = p.m00 - nx * p.m30, b = p.m01 - nx * p.m31;
			float c = p.m10 - ny * p.m30, d = p.m11 - ny * p.m31;
			float e = nx * (p.m32 * vz + p.m33) - p.m02 * vz - p.m03;
			float f = ny * (p.m32 * vz + p.m33) - p.m12 * vz - p.m13;
			float det = a * d - b * c;
			if (det == 0f)
				det = 1e-7f;
			Vector3 v = new Vector3((e * d - b * f) / det, (a * f - e * c) / det, vz);
			return cameraToWorldMatrix.MultiplyPoint(v);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(origin, far - origin);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// Nothing is drawn: the target texture is only cleared to the background colour.
		public void Render()
		{
			// With Skybox the target is also only filled with backgroundColor here, where Unity
			// draws the skybox; Depth and Nothing leave the texture untouched.
			if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
				targetTexture.Fill(backgroundColor);
		}
	}
}
