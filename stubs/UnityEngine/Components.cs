// Stand-in for the Unity engine: the rendering, sound, physics and text components, as plain value holders
// (nothing is drawn, played or simulated; what the code sets is what it reads back). Camera does the real projection math.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// ワールド座標で軸に沿った箱 (物理の接触判定用)
		internal virtual void GetBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void GetBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
				min = new Vector3(Mathf.Min(min.x, corner.x), Mathf.Min(min.y, corner.y), Mathf.Min(min.z, corner.z));
				max = new Vector3(Mathf.Max(max.x, corner.x), Mathf.Max(max.y, corner.y), Mathf.Max(max.z, corner.z));
			}
		}
	}

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyConstraints constraints { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[] { new Material((Shader)null) };

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material material
		{
			// Returns the stored material itself, while Unity's Renderer.material makes a copy for
			// this renderer the first time it is read.
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new Material[] { value }; }
		}
		/// <summary>
		/// Gives a new array holding the same Material objects, while Unity's getter gives a copy
		/// of each material for this renderer.
		/// </summary>
		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		// 初めて読む時に共有メッシュの複製を持つ
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || !sharedMesh.m_IsInstance) sharedMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh { m_IsInstance = true };
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// 位置・向きと投影の値を持ち、その計算をする (描画はしない)
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeightAt(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeightAt(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - rect.x * Screen.width) / (rect.width * Screen.width), (position.y - rect.y * Screen.height) / (rect.height * Screen.height), position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(rect.x * Screen.width + position.x * rect.width * Screen.width, rect.y * Screen.height + position.y * rect.height * Screen.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 vp = ScreenToViewportPoint(position);
			vp.z = nearClipPlane;
			Vector3 origin = ViewportToWorldPoint(vp);
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}

	public class AudioSource : Behaviour
	{
		float m_StartTime = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		// 音は出さず、クリップの長さの間だけ再生中とする
		public bool isPlaying
		{
			get
			{
				if (m_StartTime < 0f || clip == null) return false;
				// Measures playback in scaled game time (Time.time), so a lowered timeScale keeps
				// a clip playing longer. Unity's audio plays in real time and timeScale does not
				// slow it.
				return loop || (Time.time - m_StartTime) * Mathf.Abs(pitch) < clip.length;
			}
		}

		public void Play() { m_StartTime = Time.time; }
		public void Stop() { m_StartTime = -1f; }
		/// <summary>
		/// Pause works like Stop here and drops the start time, while a paused Unity source keeps
		/// its playback position.
		/// </summary>
		public void Pause() { m_StartTime = -1f; }
	}

	// 再生時間だけを数える粒子系 (粒子は作らない)
	public class ParticleSystem : Component
	{
		float m_StartTime = -1f;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;

		public bool isPlaying { get { return m_StartTime >= 0f && (loop || Time.time - m_StartTime < duration); } }

		public void Play() { m_StartTime = Time.time; }
		public void Stop() { m_StartTime = -1f; }
		public void Pause() { m_StartTime = -1f; }
		/// <summary>
		/// IsAlive only returns isPlaying, so it is false as soon as Stop is called. Unity's stays
		/// true while emitted particles still live. The withChildren argument is ignored.
		/// </summary>
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}
}
