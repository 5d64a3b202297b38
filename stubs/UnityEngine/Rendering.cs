// Stand-in for Unity's cameras and rendering: Camera (a plain projection model), renderers, materials, textures,
// lights, animation and particles. Nothing is drawn: renderers, animation and particles store their values only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		SolidColor = 2,
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }

		public static Camera[] allCameras
		{
			get { return PlayerLoop.Active<Camera>().Where(c => c.enabled).ToArray(); }
		}

		public static Camera main
		{
			get { return PlayerLoop.Active<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		[System.Obsolete]
		public static Camera mainCamera { get { return main; } }

		float PixelWidth { get { return rect.width * Screen.width; } }
		float PixelHeight { get { return rect.height * Screen.height; } }
		float Aspect { get { return PixelWidth / PixelHeight; } }

		// Half the height of the view at the given distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(0.5f + local.x / (2f * h * Aspect), 0.5f + local.y / (2f * h), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - rect.x * Screen.width) / PixelWidth, (position.y - rect.y * Screen.height) / PixelHeight, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			// An orthographic ray starts on the near clip plane, which may lie behind the camera (as NGUI's cameras have it).
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
		}

		// World to camera space, with the camera looking down -z as in Unity.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion inverse = Quaternion.Inverse(transform.rotation);
				Vector3 c0 = inverse * Vector3.right, c1 = inverse * Vector3.up, c2 = inverse * Vector3.forward;
				Vector3 t = inverse * (Vector3.zero - transform.position);
				Matrix4x4 m = new Matrix4x4();
				m.m00 = c0.x; m.m01 = c1.x; m.m02 = c2.x; m.m03 = t.x;
				m.m10 = c0.y; m.m11 = c1.y; m.m12 = c2.y; m.m13 = t.y;
				m.m20 = -c0.z; m.m21 = -c1.z; m.m22 = -c2.z; m.m23 = -t.z;
				m.m33 = 1f;
				return m;
			}
		}
	}

	public class Renderer : Component
	{
		Material[] sharedMaterials = new Material[0];

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Always an empty box at the origin in this stub, unlike Unity, which gives the renderer's
		/// world bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(); } }

		public Material material
		{
			// Returns the shared material itself, creating one if there is none; Unity instead
			// gives the renderer its own copy on first access.
			get
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new[] { new Material() };
				return sharedMaterials[0];
			}
			set
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
			}
		}

		public Material[] materials
		{
			get { return (Material[])sharedMaterials.Clone(); }
			set { sharedMaterials = (Material[])value.Clone(); }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// Positions are dropped in this stub, unlike Unity's LineRenderer, which stores them for
		/// drawing.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material()
		{
		}

		/// <summary>
		/// The shader argument is ignored here, unlike Unity, which assigns it to the material.
		/// </summary>
		public Material(Shader shader)
		{
		}

		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Texture mainTexture { get; set; }

		public Color color
		{
			get
			{
				Color c;
				return colors.TryGetValue("_Color", out c) ? c : Color.white;
			}
			set { colors["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader in this stub, unlike Unity, which returns null for a
			// shader it cannot find.
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		// Inert: there are no pixels, so the image is empty.
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}
	}

	public class Mesh : Object
	{
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Always zero here, unlike Unity, which gives the clip's duration in seconds.
		/// </summary>
		public float length { get { return 0f; } }
		public WrapMode wrapMode { get; set; }
	}

	// Inert: there are no clips, so nothing plays; Play only records the name asked for.
	public class Animation : Behaviour
	{
		public WrapMode wrapMode { get; set; }
		public string playedClip { get; private set; }
		public bool isPlaying { get { return false; } }

		public AnimationClip GetClip(string name)
		{
			return null;
		}

		public bool Play()
		{
			return false;
		}

		public bool Play(string animation)
		{
			playedClip = animation;
			return false;
		}
	}

	// Inert: no particles are simulated, so a system is never alive.
	public class ParticleSystem : Component
	{
		public float startSize { get; set; }
		public float startLifetime { get; set; }
		public float startRotation { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return false; } }
		public bool IsAlive() { return false; }
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Stop(bool withChildren) { }
		public void Pause(bool withChildren) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}
}
