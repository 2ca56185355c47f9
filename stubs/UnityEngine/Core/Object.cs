// Stand-in for Unity's UnityEngine.Object: identity, names, the null check on destroyed objects, Destroy, Instantiate and the Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The base of everything the engine owns. A destroyed object (or a component made with new, never attached) compares
	/// equal to null and converts to false, as in Unity.
	/// </summary>
	public class Object
	{
		private static int s_NextId;

		[NonSerialized] internal int m_InstanceID;
		[NonSerialized] internal string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		/// <summary>Loaded from Resources: not in the scene, gets no messages, cannot be destroyed.</summary>
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_Awoken;
		/// <summary>OnEnable was delivered and OnDisable is still due.</summary>
		[NonSerialized] internal bool m_EnabledDelivered;

		public Object()
		{
			m_InstanceID = ++s_NextId;
		}

		/// <summary>A component's name is its game object's name.</summary>
		public string name
		{
			get { Component c = this as Component; return c?.m_GameObject is null ? m_Name : c.m_GameObject.m_Name; }
			set { Component c = this as Component; if (c?.m_GameObject is null) m_Name = value; else c.m_GameObject.m_Name = value; }
		}


		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null) return false;
			return this == o;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsAlive(Object o) { return !(o is null) && !o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !IsAlive(x), yNull = !IsAlive(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return IsAlive(o); }

		#region Destroy

		/// <summary>Destroys the object at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsAlive(obj) || RefuseAsset(obj, false)) return;
			PlayerLoop.ScheduleDestroy(obj, Time.s_Time + t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsAlive(obj) || RefuseAsset(obj, allowDestroyingAssets)) return;
			PlayerLoop.DestroyNow(obj);
		}

		private static bool RefuseAsset(Object obj, bool allow)
		{
			if (allow || !obj.m_IsAsset) return false;
			Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
			return true;
		}

		/// <summary>Keeps the object's root game object when a scene is loaded in Single mode.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsAlive(go) || go.m_IsAsset) return;
			PlayerLoop.DontDestroy.Add(go.transform.root.gameObject);
		}

		/// <summary>Destroys, at once, every live root object of the scene that is not kept by DontDestroyOnLoad.</summary>
		internal static void UnloadSceneObjects()
		{
			foreach (GameObject go in PlayerLoop.Objects.ToArray())
			{
				if (IsAlive(go) && go.transform.parent is null && !PlayerLoop.DontDestroy.Contains(go)) PlayerLoop.DestroyNow(go);
			}
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Serialized.Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Serialized.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		#endregion

		#region Find

		/// <summary>The first live scene object of the type (components on active objects only); assets are not searched.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			List<Object> found = FindAll(typeof(T), false);
			return found.Count > 0 ? (T)found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = FindAll(type, false);
			return found.Count > 0 ? found[0] : null;
		}

		/// <summary>
		/// Objects of a type in creation order. Without all: game objects and components of objects active in the scene,
		/// and live scriptable objects. With all: inactive scene objects and loaded assets as well.
		/// </summary>
		internal static List<Object> FindAll(Type type, bool all)
		{
			var result = new List<Object>();
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
			{
				var lists = all ? new[] { PlayerLoop.Objects, PlayerLoop.AssetObjects } : new[] { PlayerLoop.Objects };
				foreach (List<GameObject> list in lists)
				{
					foreach (GameObject go in list.ToArray())
					{
						if (!IsAlive(go) || !(all || go.activeInHierarchy)) continue;
						if (type.IsInstanceOfType(go)) result.Add(go);
						foreach (Component c in go.m_Components)
						{
							if (IsAlive(c) && type.IsInstanceOfType(c)) result.Add(c);
						}
					}
				}
			}
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				foreach (ScriptableObject so in PlayerLoop.ScriptableObjects.ToArray())
				{
					if (IsAlive(so) && type.IsInstanceOfType(so)) result.Add(so);
				}
			}
			return result;
		}

		#endregion
	}
}
