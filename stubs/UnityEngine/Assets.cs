// Stand-in for the Unity engine: the asset types (textures, materials, sounds, meshes, bundles…) as blank placeholders
// that hold the values the code gives them. A bundle hands out blank assets by name (EngineHost.MakeAsset); its file
// lists what it holds, one "Type name" a line (e.g. "AnimationClip 6"), which LoadAll hands out (other lines are skipped);
// a line of a component type (e.g. "SkinnedMeshRenderer ch_body") is a child of that name on the main prefab, carrying it
// (a path "obj1/mesh" is a child "mesh" of a child "obj1").
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// 名前ごとに一つ
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }
		// シェーダーのソースから: 名前 (Shader "名前" { … }) のシェーダーを持つ
		public Material(string contents)
		{
			Match m = Regex.Match(contents, "Shader\\s*\"([^\"]*)\"");
			shader = Shader.Find(m.Success ? m.Groups[1].Value : contents);
		}
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Vector2> o in source.m_Offsets) m_Offsets[o.Key] = o.Value;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		// 描画は無いので、パスの選択は常に成り立つ
		public bool SetPass(int pass) { return true; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Settable and one second by default in this stub; Unity's AudioClip.length is read-only
		/// and comes from the sound data.
		/// </summary>
		public float length { get; set; } = 1f;
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Settable here; Unity's AnimationClip.length is read-only and comes from the clip's keys.
		/// </summary>
		public float length { get; set; } = Animator.DefaultLength;
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object
	{
		internal bool m_IsInstance;

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];

		internal Mesh Copy() { return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), m_IsInstance = true }; }

		// 各メッシュを行列で移して一つにつなぐ
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(ci.transform.MultiplyPoint(p));
				foreach (int i in ci.mesh.triangles) t.Add(start + i);
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		Object m_MainAsset;

		public Object mainAsset
		{
			get
			{
				if (m_MainAsset != null) return m_MainAsset;
				m_MainAsset = EngineHost.MakeAsset(name, null);
				foreach (KeyValuePair<Type, string> part in Entries())
				{
					if (!typeof(Component).IsAssignableFrom(part.Key) || !(m_MainAsset is GameObject)) continue;
					Transform parent = ((GameObject)m_MainAsset).transform;
					string[] path = part.Value.Split('/');
					for (int i = 0; i < path.Length - 1; i++)
					{
						Transform next = parent.Find(path[i]);
						if (next == null) (next = new GameObject(path[i]).transform).SetParent(parent, false);
						parent = next;
					}
					new GameObject(path[path.Length - 1], part.Key).transform.SetParent(parent, false);
				}
				return m_MainAsset;
			}
		}

		public Object Load(string name) { return Load(name, null); }
		public Object Load(string name, Type type)
		{
			string key = name + "|" + (type != null ? type.FullName : "");
			Object o;
			// Any name gives a blank asset here, even one the bundle's file does not list; Unity's
			// Load returns null for an asset the bundle lacks.
			if (!m_Loaded.TryGetValue(key, out o) || o == null) m_Loaded[key] = o = EngineHost.MakeAsset(name, type);
			return o;
		}

		internal string m_Contents = "";	// バンドルのファイルの中身 (一行に "型 名前")

		// ファイルに載っているもの (読み出し済みのものと同じ物) と、読み出し済みのもの
		public Object[] LoadAll()
		{
			foreach (KeyValuePair<Type, string> entry in Entries())
			{
				if (!typeof(Component).IsAssignableFrom(entry.Key)) Load(entry.Value, entry.Key);
			}
			List<Object> all = new List<Object>();
			if (m_MainAsset != null) all.Add(m_MainAsset);
			foreach (Object o in m_Loaded.Values) if (o != null) all.Add(o);
			return all.ToArray();
		}

		// the file's "Type name" lines
		IEnumerable<KeyValuePair<Type, string>> Entries()
		{
			foreach (string line in m_Contents.Split('\n'))
			{
				string[] entry = line.Trim().Split(' ');
				Type type = entry.Length == 2 ? typeof(Object).Assembly.GetType("UnityEngine." + entry[0]) : null;
				if (type != null && typeof(Object).IsAssignableFrom(type)) yield return new KeyValuePair<Type, string>(type, entry[1]);
			}
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in LoadAll()) Object.DestroyImmediate(o);
			}
			m_Loaded.Clear();
			m_MainAsset = null;
			Object.DestroyImmediate(this);
		}
	}
}
