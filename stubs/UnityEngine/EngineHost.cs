// Stand-in for the Unity engine: the player loop that the real engine runs. This file is the host API for the start
// (Program.cs) and the tests; nothing in the game calls it.
//
//   EngineHost.RunFrame()             one frame: time += 1/60 s × timeScale; contacts (Physics); resume WaitForFixedUpdate; Start (once, before
//                                     the first Update); Update; Invokes; resume coroutines (null, WaitForSeconds, nested
//                                     routines, WWW, AsyncOperation); LateUpdate; resume WaitForEndOfFrame; due Destroys;
//                                     a requested scene load. Before the frame it waits for the HTTP requests in flight,
//                                     so a WWW started in one frame is done in the next (runs repeat).
//   EngineHost.RunFrames(n)           n frames.
//   EngineHost.ActivateTogether(objs) makes root objects built inactive active all at once, then wakes each (Awake,
//                                     OnEnable), as a loaded scene wakes: an Awake finds the others of the scene.
//   EngineHost.WaitingOnNetwork       true while a WWW is in flight, a coroutine waits on a WWW or AsyncOperation, or a
//                                     scene load is pending; RunWhileWaiting(max) runs frames until it is false.
//   EngineHost.SceneBuilder           Action<string>: builds the named scene; Application.LoadLevel(Async) calls it after
//                                     destroying every object not kept by DontDestroyOnLoad.
//   EngineHost.LevelNames             the scene list of the build (index = Application.loadedLevel).
//   EngineHost.PlaceholderDepth       how deep serialized-field placeholders are made (see AddComponent).
//   EngineHost.NullArrayLength        the length a null serialized array of scene objects gets (see below).
//   EngineHost.AssetTypeOf            Func<string, Type>: the type of the asset at a path or bundle name, for untyped
//                                     Resources.Load / AssetBundle.mainAsset; unset or null means a prefab GameObject.
//   EngineHost.Reset()                destroys every object (the scene, then the kept ones), drops coroutines/Invokes/loads, restarts time, the random
//                                     seed and the PlayerPrefs cache (tests).
//
// Serialized-field placeholders: when a component is added, every null field that the engine would serialize (public or
// [SerializeField], not readonly/[NonSerialized]) whose type is a Component or GameObject, or an array / List of them,
// gets a blank child GameObject (named as the field) carrying a component of that type, as scene data would give; a field
// named as a prefab gets a blank asset outside the scene instead (a template that the code copies).
// Arrays keep their declared length, each null element filled; a null array gets NullArrayLength elements (the scene
// sizes it; the code indexes such arrays with constants below 10), or none on a placeholder's own components. Components made for
// placeholders fill their own fields too, down to PlaceholderDepth levels; one made for a field of its owner's own type
// (the owner's pair) leaves its own field of that type empty.
// Instantiate copies a GameObject tree with its components; serialized fields are copied (for engine components all
// fields), references into the copied tree are pointed at the copy, arrays, Lists and [Serializable] classes are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> SceneBuilder;
		public static string[] LevelNames = new string[0];
		public static int PlaceholderDepth = 2;
		public static int NullArrayLength = 10;
		public static Func<string, Type> AssetTypeOf;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal static readonly List<WWW> s_Requests = new List<WWW>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingLoad;
		static bool s_Dirty;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float repeat;
		}

		#region host API
		public static void RunFrame()
		{
			foreach (WWW w in s_Requests.ToArray()) w.WaitDone();
			Time.Step();
			Physics.Step();
			// Each frame has exactly one fixed step, so WaitForFixedUpdate routines resume at most
			// once per frame. Unity runs as many fixed steps as the elapsed time needs, which can
			// be none or several in one frame.
			Resume(Coroutine.Wake.Fixed);
			// Start runs after this frame's physics step and WaitForFixedUpdate resumes, so a new
			// behaviour meets those before its Start. In Unity, Start comes before the first fixed
			// step.
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			}
			CallAll("Update");
			RunInvokes();
			Resume(Coroutine.Wake.NextFrame);
			CallAll("LateUpdate");
			Resume(Coroutine.Wake.EndOfFrame);
			RunDestroyQueue();
			if (s_PendingLevel != null && (s_PendingLoad == null || s_PendingLoad.allowSceneActivation)) LoadNow();
			else if (s_PendingLoad != null) s_PendingLoad.m_Progress = 0.9f;
			Compact();
		}

		// シーンの読み込みと同じく、非アクティブで作った物をまとめてアクティブにしてから一つずつ Awake/OnEnable を呼ぶ
		// (Awake の中の Find は、まだ起きていない同じシーンの物も見つける)
		public static void ActivateTogether(IList<GameObject> objects)
		{
			foreach (GameObject go in objects) go.m_ActiveSelf = true;
			foreach (GameObject go in objects) ActiveMayHaveChanged(go, false);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}

		public static bool WaitingOnNetwork
		{
			get
			{
				foreach (WWW w in s_Requests)
				{
					if (!w.isDone) return true;
				}
				if (s_PendingLevel != null && (s_PendingLoad == null || s_PendingLoad.allowSceneActivation)) return true;
				foreach (Coroutine c in s_Coroutines)
				{
					if (c.m_Done || c.m_Wake != Coroutine.Wake.Until) continue;
					WWW w = c.m_WaitOn as WWW;
					AsyncOperation op = c.m_WaitOn as AsyncOperation;
					if ((w != null && !w.isDone) || (op != null && !op.isDone && op.allowSceneActivation)) return true;
				}
				return false;
			}
		}

		// 通信待ちが無くなるまで (最大 maxFrames) フレームを回す。回したフレーム数を返す
		public static int RunWhileWaiting(int maxFrames)
		{
			int n = 0;
			while (n < maxFrames && WaitingOnNetwork)
			{
				RunFrame();
				n++;
			}
			return n;
		}

		public static void Reset()
		{
			// As the player quits: the loaded scene first, then the objects that DontDestroyOnLoad keeps.
			foreach (bool kept in new[] { false, true })
			{
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_KeepOnLoad == kept) DestroyGameObject(go);
				}
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed) DestroyGameObject(go);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Invokes.Clear();
			s_Requests.Clear();
			s_PendingLevel = null;
			s_PendingLoad = null;
			Application.s_LoadedLevelName = "";
			Time.Reset();
			Random.Reset();
			PlayerPrefs.Unload();
			Resources.Reset();
		}
		#endregion

		#region registry
		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed) yield return go;
			}
		}

		static void Compact()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// go とその子孫 (前順)
		internal static void CollectTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray()) CollectTree(child.m_GameObject, list);
		}
		#endregion

		#region messages
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// 派生側から基底へ、private も含めて名前の合うメソッド
		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				}
			}
			found = list.ToArray();
			s_Methods[key] = found;
			return found;
		}

		static MethodInfo Pick(Type type, string name, bool withValue)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				int n = m.GetParameters().Length;
				if ((n == 1) == withValue) return m;
				if (best == null) best = m;
			}
			return best;
		}

		// 呼んで結果を返す。例外はエンジン同様ログに出して続ける
		static object Invoke(MonoBehaviour mb, MethodInfo m, object value, out bool ok)
		{
			ok = true;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				ok = false;
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				ok = false;
				Debug.LogException(e);
			}
			return null;
		}

		// メッセージを呼ぶ。IEnumerator を返すものはコルーチンとして走らせる
		internal static bool Call(MonoBehaviour mb, string name, object value = null, bool withValue = false)
		{
			MethodInfo m = Pick(mb.GetType(), name, withValue);
			if (m == null) return false;
			bool ok;
			IEnumerator routine = Invoke(mb, m, value, out ok) as IEnumerator;
			// Any message that returns IEnumerator runs as a coroutine here, including Awake and
			// Update. Unity allows only some messages, such as Start, to be coroutines, and
			// reports an error for an Update that is one.
			if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine, name);
			return true;
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed && Methods(mb.GetType(), name).Length > 0) Call(mb, name);
			}
		}

		internal static bool SendMessageTo(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && Call(mb, name, value, value != null)) received = true;
			}
			return received;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(mb.GetType(), name, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			bool ok;
			return Invoke(mb, m, value, out ok) as IEnumerator;
		}
		#endregion

		#region lifecycle
		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: '" + type.Name + "' can not be added");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type r in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (r != null && go.GetComponent(r) == null && !r.IsAbstract) AddComponent(go, r, depth);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) s_Behaviours.Add(mb);
			// Filling reference fields with placeholder objects goes beyond Unity, where a
			// component made by AddComponent keeps its GameObject and Component fields null until
			// something assigns them.
			if (depth < PlaceholderDepth) FillPlaceholders(c, depth + 1);
			else EmptyArrays(c);
			if (mb != null && go.activeInHierarchy) AwakeAndEnable(mb);
			return c;
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableCalled) return;
			mb.m_OnEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_ActiveSelf == value) return;
			bool was = go.activeInHierarchy;
			go.m_ActiveSelf = value;
			ActiveMayHaveChanged(go, was);
		}

		internal static void ActiveMayHaveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (now) AwakeAndEnable(mb);
					else if (!g.activeInHierarchy)
					{
						Disable(mb);
						StopCoroutines(mb, co => true);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) AwakeAndEnable(mb);
			else Disable(mb);
		}
		#endregion

		#region destroy / load
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, double>> due = s_DestroyQueue.FindAll(e => Due(e.Value));
			s_DestroyQueue.RemoveAll(e => Due(e.Value));
			foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
		}

		// その時刻が来たか (秒の float 誤差は見逃す)
		static bool Due(double time) { return Time.s_Time + 1e-6 >= time; }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) DestroyGameObject(go);
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (c != null) DestroyComponent(c);
			else obj.m_Destroyed = true;
			s_Dirty = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed) Disable(mb);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					StopCoroutines(mb, co => true);
					CancelInvokes(mb, null);
					if (mb.m_Awoken) Call(mb, "OnDestroy");
				}
			}
			Transform parent = go.transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
			}
			s_Dirty = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				StopCoroutines(mb, co => true);
				CancelInvokes(mb, null);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
			s_Dirty = true;
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			if (go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only work for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_KeepOnLoad = true;
		}

		internal static void RequestLoad(string levelName, AsyncOperation op)
		{
			s_PendingLevel = levelName;
			s_PendingLoad = op;
		}

		// 残す物以外を壊し、ホストにシーンを組ませ、OnLevelWasLoaded を送る
		static void LoadNow()
		{
			string levelName = s_PendingLevel;
			AsyncOperation op = s_PendingLoad;
			s_PendingLevel = null;
			s_PendingLoad = null;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_KeepOnLoad) DestroyGameObject(go);
			}
			s_DestroyQueue.RemoveAll(e => e.Key == null);
			Application.s_LoadedLevelName = levelName;
			Time.s_LevelLoadTime = Time.s_Time;
			if (SceneBuilder != null) SceneBuilder(levelName);
			if (op != null) op.Finish();
			int level = Application.loadedLevel;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", level, true);
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		// 次の yield まで進め、何を待つかを決める
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				bool more;
				try
				{
					more = c.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Done = true;
					s_Dirty = true;
					return;
				}
				if (Wait(c, c.m_Routine.Current)) return;
			}
		}

		static bool Wait(Coroutine c, object y)
		{
			c.m_YieldFrame = Time.frameCount;
			c.m_WaitOn = null;
			if (y is IEnumerator)
			{
				y = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
				if (y == null) return false;
			}
			if (y is WaitForSeconds)
			{
				c.m_Wake = Coroutine.Wake.Seconds;
				c.m_WakeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForEndOfFrame) c.m_Wake = Coroutine.Wake.EndOfFrame;
			else if (y is WaitForFixedUpdate) c.m_Wake = Coroutine.Wake.Fixed;
			else if (y is Coroutine || y is WWW || y is AsyncOperation)
			{
				if (Ready(y)) return false;
				c.m_Wake = Coroutine.Wake.Until;
				c.m_WaitOn = y;
			}
			else c.m_Wake = Coroutine.Wake.NextFrame;
			return true;
		}

		static bool Ready(object waitOn)
		{
			if (waitOn is Coroutine) return ((Coroutine)waitOn).m_Done;
			if (waitOn is WWW) return ((WWW)waitOn).isDone;
			return ((AsyncOperation)waitOn).isDone;
		}

		// phase: NextFrame は前フレームまでに yield した null / 時間の来た WaitForSeconds / 終わった待ち対象をまとめて進める
		static void Resume(Coroutine.Wake phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				bool go;
				switch (c.m_Wake)
				{
					case Coroutine.Wake.NextFrame: go = phase == Coroutine.Wake.NextFrame && c.m_YieldFrame < Time.frameCount; break;
					case Coroutine.Wake.Seconds: go = phase == Coroutine.Wake.NextFrame && c.m_YieldFrame < Time.frameCount && Due(c.m_WakeTime); break;
					case Coroutine.Wake.Until: go = phase == Coroutine.Wake.NextFrame && Ready(c.m_WaitOn); break;
					case Coroutine.Wake.Fixed: go = phase == Coroutine.Wake.Fixed && c.m_YieldFrame < Time.frameCount; break;
					default: go = phase == Coroutine.Wake.EndOfFrame; break;
				}
				if (go) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (c.m_Owner == (object)owner && !c.m_Done && match(c))
				{
					c.m_Done = true;
					s_Dirty = true;
				}
			}
		}
		#endregion

		#region invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.s_Time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!Due(i.time) || !s_Invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.time += i.repeat;
				else s_Invokes.Remove(i);
				if (!i.owner.m_Destroyed && !Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}
		#endregion

		#region placeholders
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// エンジンが保存するフィールド (public か [SerializeField]、readonly と [NonSerialized] 以外)
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] found;
			if (s_Fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			found = list.ToArray();
			s_Fields[type] = found;
			return found;
		}

		static bool IsSceneRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static Type ListElement(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }

		static void FillPlaceholders(Component owner, int depth)
		{
			foreach (FieldInfo f in SerializedFields(owner.GetType()))
			{
				Type ft = f.FieldType;
				if (IsSceneRef(ft))
				{
					// a placeholder made for a field of its owner's own type (the owner's pair) points at no third of that type
					bool pair = ft.IsInstanceOfType(owner) && owner.transform.parent != null && owner.transform.parent.gameObject.GetComponent(owner.GetType()) != null;
					if (f.GetValue(owner) as Object == null && !pair) f.SetValue(owner, Placeholder(owner, ft, f.Name, depth));
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSceneRef(ft.GetElementType()))
				{
					Array a = (Array)f.GetValue(owner) ?? Array.CreateInstance(ft.GetElementType(), depth == 1 ? NullArrayLength : 0);
					for (int i = 0; i < a.Length; i++)
					{
						if (a.GetValue(i) as Object == null) a.SetValue(Placeholder(owner, ft.GetElementType(), f.Name + i, depth), i);
					}
					f.SetValue(owner, a);
				}
				else if (ListElement(ft) != null && IsSceneRef(ListElement(ft)))
				{
					IList l = (IList)f.GetValue(owner) ?? (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < l.Count; i++)
					{
						if (l[i] as Object == null) l[i] = Placeholder(owner, ListElement(ft), f.Name + i, depth);
					}
					f.SetValue(owner, l);
				}
				else if (ListElement(ft) != null && f.GetValue(owner) == null)
				{
					f.SetValue(owner, Activator.CreateInstance(ft));	// a serialized List of values is never null, even when empty
				}
				else if (IsSerializableClass(ft) && f.GetValue(owner) == null)
				{
					f.SetValue(owner, SerializableInstance(owner, ft, f.Name, depth));	// [Serializable] なクラスのフィールドも null にならない
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializableClass(ft.GetElementType()) && f.GetValue(owner) != null)
				{
					// [Serializable] なクラスの配列: エンジン同様、要素は null にならない (中の部品もシーンのデータ)
					Array a = (Array)f.GetValue(owner);
					for (int i = 0; i < a.Length; i++)
					{
						if (a.GetValue(i) == null) a.SetValue(SerializableInstance(owner, ft.GetElementType(), f.Name + i, depth), i);
					}
				}
			}
		}

		// 置き換えの部品の深さを超えた部品でも、エンジン同様に保存される配列と List は null にならない (空)
		static void EmptyArrays(Component owner)
		{
			foreach (FieldInfo f in SerializedFields(owner.GetType()))
			{
				if (f.GetValue(owner) != null || !CanSerialize(f.FieldType, true)) continue;
				if (f.FieldType.IsArray) f.SetValue(owner, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (ListElement(f.FieldType) != null) f.SetValue(owner, Activator.CreateInstance(f.FieldType));
			}
		}

		static bool IsSerializableClass(Type t) { return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && CanSerialize(t, false); }

		// [Serializable] なクラスの中身: 部品のフィールドに置き換えの部品を付ける
		static object SerializableInstance(Component owner, Type type, string name, int depth)
		{
			object value = Activator.CreateInstance(type, true);
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type ft = f.FieldType;
				if (IsSceneRef(ft) && f.GetValue(value) as Object == null) f.SetValue(value, Placeholder(owner, ft, name + "." + f.Name, depth));
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSceneRef(ft.GetElementType()))
				{
					Array a = (Array)f.GetValue(value) ?? Array.CreateInstance(ft.GetElementType(), depth == 1 ? NullArrayLength : 0);
					for (int i = 0; i < a.Length; i++)
					{
						if (a.GetValue(i) as Object == null) a.SetValue(Placeholder(owner, ft.GetElementType(), name + "." + f.Name + i, depth), i);
					}
					f.SetValue(value, a);
				}
			}
			return value;
		}

		static object Placeholder(Component owner, Type type, string name, int depth)
		{
			if (type.IsAbstract) return null;
			GameObject child = new GameObject(name);
			child.layer = owner.m_GameObject.layer;
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// a prefab that the component copies: an asset outside the scene, as the inspector points it
				s_Objects.Remove(child);
				child.m_IsAsset = true;
			}
			else child.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			return AddComponent(child, type, depth);
		}
		#endregion

		#region assets
		// 空の置き換えアセット。GameObject や部品はシーンの外の元データ (Instantiate で複製して使う)
		internal static Object MakeAsset(string path, Type type)
		{
			if (type == null && AssetTypeOf != null) type = AssetTypeOf(path);
			if (type == null) type = typeof(GameObject);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				s_Objects.Remove(go);
				go.m_IsAsset = true;
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform)) return go.transform;
				return type.IsAbstract ? null : AddComponent(go, type, 0);
			}
			Object asset;
			if (type == typeof(Texture) || type == typeof(Texture2D)) asset = new Texture2D(2, 2);
			else if (type == typeof(Material)) asset = new Material((Shader)null);
			else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			else asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
		#endregion

		#region instantiate
		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject;
			if (root == null && original is Component) root = ((Component)original).m_GameObject;
			if (root == null)
			{
				// 絵や音などのアセットは値ごと複製
				Object clone = (Object)s_MemberwiseClone.Invoke(original, null);
				clone.ResetInstanceID();
				clone.name = original.name + "(Clone)";
				return clone;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(root, map);
			copy.name = root.name + "(Clone)";
			Transform ct = copy.transform;
			ct.localScale = root.transform.localScale;
			ct.localPosition = placed ? position : root.transform.position;
			ct.localRotation = placed ? rotation : root.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			// The copy is attached without keeping its world pose, so a position and rotation
			// given with a parent end up local to that parent. Unity's Instantiate with position,
			// rotation and parent treats them as world values.
			if (parent != null) ct.SetParent(parent, false);
			if (copy.activeInHierarchy) ActiveMayHaveChanged(copy, false);
			Object result;
			return map.TryGetValue(original, out result) ? result : copy;
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// 呼び出しなしで木を複製 (Awake などは複製後にまとめて)
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				dst.m_Components.Add(n);
				if (n is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CopyTree(child.m_GameObject, map);
				cc.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(cc.transform);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in engineType ? t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) : SerializedFields(t))
				{
					if (f.DeclaringType != t || (!engineType && !CanSerialize(f.FieldType, true))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		// エンジンが保存できる型: 基本型、enum、string、エンジンの値型、Object、その配列と List、[Serializable] なクラス
		static bool CanSerialize(Type t, bool allowContainer)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return allowContainer && t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
			if (ListElement(t) != null) return allowContainer && CanSerialize(ListElement(t), false);
			return !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (ListElement(t) != null)
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CopyValue(e, map, depth));
				return n;
			}
			// エンジン部品の持つ表 (Animator の値、Animation の状態) は複製
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
			if (t.IsClass && t.Namespace == "UnityEngine" && !(v is Delegate)) return s_MemberwiseClone.Invoke(v, null);
			// [Serializable] なクラスは中身ごと (エンジン同様 7 段まで)
			if (t.IsClass && depth < 7 && CanSerialize(t, false) && t != typeof(string))
			{
				object n = s_MemberwiseClone.Invoke(v, null);
				foreach (FieldInfo f in SerializedFields(t))
				{
					if (CanSerialize(f.FieldType, true)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				}
				return n;
			}
			return v;
		}
		#endregion
	}
}
