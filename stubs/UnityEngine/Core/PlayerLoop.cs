// Stand-in for Unity's player loop: runs frames for the host, finds messages by name and keeps the objects' lifetime rules.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the engine. Each Step is one frame of 1/60 s (scaled by Time.timeScale): pending Start calls,
	/// PhysicsStep, Update, coroutines, LateUpdate, the cameras' OnPreRender, OnGUI, WaitForEndOfFrame, deferred Destroy, then FrameEnded.
	/// Messages (Awake, OnEnable, Start, Update, ...) are methods of any access found by name in the class and its bases.
	/// </summary>
	public static class PlayerLoop
	{
		internal const float FrameTime = 1f / 60f;

		public static int FrameCount { get; private set; }

		/// <summary>Set by Application.Quit; the host stops running frames.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Raised each frame after the Start calls and before Update (the physics stand-in steps here).</summary>
		public static event Action PhysicsStep;

		/// <summary>Raised last in each frame, after deferred destruction (per-frame input is cleared here).</summary>
		public static event Action FrameEnded;

		/// <summary>Raised at the end of Reset, so other stand-ins can clear their own state.</summary>
		public static event Action Resetting;

		/// <summary>Scene game objects (not assets) in creation order; destroyed ones are dropped at the end of each frame.</summary>
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<GameObject> AssetObjects = new List<GameObject>();
		internal static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
		/// <summary>Root objects kept through Single-mode scene loads.</summary>
		internal static readonly HashSet<GameObject> DontDestroy = new HashSet<GameObject>();

		private static readonly List<Component> s_PendingStart = new List<Component>();
		private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		private static readonly List<Component> s_Buffer = new List<Component>();
		private static readonly Dictionary<(Type, string, Type), MethodInfo> s_Messages = new Dictionary<(Type, string, Type), MethodInfo>();

		#region Host

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			FrameCount++;
			Time.s_Time += Time.deltaTime;
			Time.s_UnscaledTime += FrameTime;
			RunStarts();
			PhysicsStep?.Invoke();
			Broadcast("Update");
			Coroutines.RunFrame();
			Broadcast("LateUpdate");
			Render();
			Broadcast("OnGUI");
			Coroutines.RunEndOfFrame();
			RunDestroys();
			FrameEnded?.Invoke();
			Objects.RemoveAll(go => go.m_Destroyed);
			ScriptableObjects.RemoveAll(so => so.m_Destroyed);
		}

		/// <summary>Destroys every object (running OnDisable/OnDestroy) and clears all engine state: for tests.</summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 3 && (Objects.Exists(Object.IsAlive) || ScriptableObjects.Exists(Object.IsAlive)); pass++)
			{
				foreach (GameObject go in Objects.ToArray())
				{
					if (Object.IsAlive(go) && go.transform.parent is null) DestroyNow(go);
				}
				foreach (ScriptableObject so in ScriptableObjects.ToArray()) DestroyNow(so);
			}
			foreach (GameObject go in Objects) go.m_Destroyed = true;
			foreach (GameObject go in AssetObjects) go.m_Destroyed = true;
			foreach (ScriptableObject so in ScriptableObjects) so.m_Destroyed = true;
			Objects.Clear();
			AssetObjects.Clear();
			ScriptableObjects.Clear();
			DontDestroy.Clear();
			s_PendingStart.Clear();
			s_PendingDestroy.Clear();
			Coroutines.Clear();
			Resources.Clear();
			PlayerPrefs.Forget();
			FrameCount = 0;
			Time.s_Time = 0;
			Time.s_UnscaledTime = 0;
			Time.timeScale = 1f;
			Random.InitState(0);
			QuitRequested = false;
			Resetting?.Invoke();
		}

		#endregion

		#region Frame

		private static void RunStarts()
		{
			bool progress = true;
			while (progress)
			{
				progress = false;
				foreach (Component c in s_PendingStart.ToArray())
				{
					if (c.m_Destroyed) { s_PendingStart.Remove(c); c.m_StartPending = false; continue; }
					if (!c.m_EnabledDelivered) continue;
					s_PendingStart.Remove(c);
					c.m_StartPending = false;
					c.m_Started = true;
					Send(c, "Start");
					progress = true;
				}
			}
		}

		/// <summary>Calls the message on every started, enabled component of the active scene objects, in creation order.</summary>
		private static void Broadcast(string message)
		{
			s_Buffer.Clear();
			foreach (GameObject go in Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (FindMessage(c.GetType(), message, null) != null) s_Buffer.Add(c);
				}
			}
			foreach (Component c in s_Buffer.ToArray())
			{
				if (c.m_Started && c.m_EnabledDelivered && !c.m_Destroyed) Send(c, message);
			}
		}

		/// <summary>Nothing is drawn: each enabled camera, by depth, sends OnPreRender to the enabled scripts on its object.</summary>
		private static void Render()
		{
			var cameras = new List<Camera>();
			foreach (GameObject go in Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (c is Camera camera && camera.enabled) cameras.Add(camera);
				}
			}
			cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach (Camera camera in cameras)
			{
				foreach (Component c in camera.gameObject.m_Components.ToArray())
				{
					if (c is MonoBehaviour && c.m_Started && c.m_EnabledDelivered && !c.m_Destroyed) Send(c, "OnPreRender");
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, double dueTime)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, dueTime));
		}

		private static void RunDestroys()
		{
			Predicate<KeyValuePair<Object, double>> due = p => p.Value <= Time.s_Time + 1e-6;
			List<KeyValuePair<Object, double>> now;
			while ((now = s_PendingDestroy.FindAll(due)).Count > 0)
			{
				s_PendingDestroy.RemoveAll(due);
				foreach (var p in now) DestroyNow(p.Key);
			}
		}

		/// <summary>Every live game object of the scene (assets excluded), in creation order.</summary>
		internal static List<GameObject> LiveObjects()
		{
			return Objects.FindAll(Object.IsAlive);
		}

		#endregion

		#region Lifetime

		/// <summary>Brings the components of go and its children in line with their active and enabled state.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed || go.m_Destroying) return;
			foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
			if (!go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		/// <summary>Awake once the object is active, then OnEnable or OnDisable when its on-state changed; queues Start.</summary>
		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || c is Transform || go.m_Destroying) return;
			if (!c.m_Awoken && go.activeInHierarchy)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			bool on = !c.m_Destroyed && go.activeInHierarchy && c.EnabledSelf;
			if (on == c.m_EnabledDelivered) return;
			c.m_EnabledDelivered = on;
			if (on && !c.m_Started && !c.m_StartPending)
			{
				c.m_StartPending = true;
				s_PendingStart.Add(c);
			}
			Send(c, on ? "OnEnable" : "OnDisable");
		}

		/// <summary>Awake and OnEnable of a new scriptable object.</summary>
		internal static void Wake(ScriptableObject so)
		{
			so.m_Awoken = true;
			Send(so, "Awake");
			if (so.m_Destroyed) return;
			so.m_EnabledDelivered = true;
			Send(so, "OnEnable");
		}

		/// <summary>Destroys at once: OnDisable, then OnDestroy (if it had awoken), for a game object's whole tree.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (obj is GameObject go)
			{
				if (go.m_Destroying) return;
				var tree = new List<GameObject>();
				GameObject.Descend(go.m_Transform, tree);
				foreach (GameObject g in tree) g.m_Destroying = true;
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) Disable(c);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) Dispose(c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
					DontDestroy.Remove(g);
				}
				go.m_Transform.SetParentRaw(null);
				return;
			}
			Disable(obj);
			Dispose(obj);
			obj.m_Destroyed = true;
			if (obj is Component component) component.m_GameObject.m_Components.Remove(component);
		}

		private static void Disable(Object obj)
		{
			if (!obj.m_EnabledDelivered) return;
			obj.m_EnabledDelivered = false;
			Send(obj, "OnDisable");
		}

		private static void Dispose(Object obj)
		{
			if (obj is MonoBehaviour mb) Coroutines.StopAll(mb);
			if (!obj.m_Awoken) return;
			obj.m_Awoken = false;
			Send(obj, "OnDestroy");
		}

		#endregion

		#region Messages

		/// <summary>
		/// Calls the named method on target if its class (or a base) has one: with no parameters, or, when arg is given, with
		/// one parameter that takes arg. An exception is logged, as Unity does, and does not stop the caller.
		/// </summary>
		internal static bool Send(Object target, string message, object arg = null)
		{
			MethodInfo m = FindMessage(target.GetType(), message, arg?.GetType());
			if (m == null) return false;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		private static MethodInfo FindMessage(Type type, string name, Type argType)
		{
			var key = (type, name, argType);
			if (s_Messages.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)))
					{
						found = m;
						if (ps.Length == 1) break;
					}
				}
			}
			s_Messages[key] = found;
			return found;
		}

		#endregion
	}

	/// <summary>Game time: advances by a fixed 1/60 s per frame, scaled by timeScale; no wall clock is read.</summary>
	public static class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;

		public static float timeScale { get; set; } = 1f;

		public static float deltaTime { get { return PlayerLoop.FrameTime * timeScale; } }

		public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }

		public static float time { get { return (float)s_Time; } }

		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

	}
}
