// Stand-in for the Unity engine: Physics, Ray, RaycastHit and LayerMask. No physics world is simulated, so a raycast
// hits nothing; layer names are the engine's built-in ones, project layers are numbered from 8 in order of first use.
// Contacts: each frame the boxes of the active, enabled, non-trigger colliders are compared; a pair whose boxes overlap
// (not only touch) and of which at least one has a Rigidbody (on its object or above, not the same one) gets
// OnCollisionEnter when it starts to overlap and OnCollisionExit when it stops (nothing is moved; nothing is sent for a
// collider that is gone or disabled).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// 物理の一歩: 重なり始めた組に OnCollisionEnter、離れた組に OnCollisionExit を双方へ送る
		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.isTrigger && !col.m_Destroyed) colliders.Add(col);
				}
			}
			Rigidbody[] bodies = new Rigidbody[colliders.Count];
			Vector3[] min = new Vector3[colliders.Count], max = new Vector3[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				bodies[i] = colliders[i].gameObject.GetComponentInParent<Rigidbody>();
				if (bodies[i] != null) colliders[i].GetBounds(out min[i], out max[i]);
			}
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					if (j == i || bodies[j] == bodies[i] || (bodies[j] != null && j < i)) continue;
					if (bodies[j] == null) colliders[j].GetBounds(out min[j], out max[j]);
					if (min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y && min[i].z < max[j].z && min[j].z < max[i].z)
					{
						touching.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
					}
				}
			}
			HashSet<Collider> present = new HashSet<Collider>(colliders);
			HashSet<KeyValuePair<Collider, Collider>> before = s_Touching;
			s_Touching = touching;
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (!before.Contains(pair)) Send(pair, "OnCollisionEnter");
			}
			foreach (KeyValuePair<Collider, Collider> pair in before)
			{
				if (!touching.Contains(pair) && present.Contains(pair.Key) && present.Contains(pair.Value)) Send(pair, "OnCollisionExit");
			}
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			EngineHost.SendMessageTo(pair.Key.gameObject, message, new Collision { collider = pair.Value });
			EngineHost.SendMessageTo(pair.Value.gameObject, message, new Collision { collider = pair.Key });
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value { get; set; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = s_Names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_Names.Count >= 32) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Count ? s_Names[layer] : ""; }
	}
}
