// Stand-in for Unity's GameObject: components, activation down the hierarchy, layer, tag, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	/// <summary>
	/// A scene object: its Transform first, then its components in the order added. SetActive runs OnEnable/OnDisable down the
	/// hierarchy; a game object loaded from Resources is an asset (never active in the hierarchy, no messages).
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		/// <summary>Set while Destroy runs OnDisable/OnDestroy, so nothing is enabled again meanwhile.</summary>
		[NonSerialized] internal bool m_Destroying;

		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object", false, typeof(Transform)) { }

		public GameObject(string name) : this(name, false, typeof(Transform)) { }

		/// <summary>Adds the given components at once; a RectTransform among them replaces the Transform.</summary>
		public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform))
		{
			foreach (Type t in components)
			{
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset, Type transformType)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = (Transform)Component.Create(this, transformType);
			m_Components.Add(m_Transform);
			(asset ? PlayerLoop.AssetObjects : PlayerLoop.Objects).Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		/// <summary>Active itself and all its parents, and in the scene (assets never are).</summary>
		public bool activeInHierarchy { get { return !m_IsAsset && ActiveChain; } }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			PlayerLoop.Refresh(this);
		}


		/// <summary>The active scene object with this name, or with this path from a root ("a/b/c").</summary>
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject go in PlayerLoop.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (slash < 0)
				{
					if (go.name == path) return go;
				}
				else if (go.m_Transform.m_Parent == null && go.name == path.Substring(0, slash))
				{
					Transform found = go.m_Transform.Find(path.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
			}
			return null;
		}

		#region Components

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the components the type requires first, then runs Awake and OnEnable if the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
			{
				ReplaceTransform();
				return m_Transform;
			}
			if (typeof(Transform).IsAssignableFrom(componentType)) return null;
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = Component.Create(this, componentType);
			// A script's null serialized fields (events, lists, [Serializable] classes) read back as new ones, as in Unity.
			if (c is MonoBehaviour) Serialized.FillNulls(c, 0);
			m_Components.Add(c);
			if (!m_IsAsset) PlayerLoop.RefreshComponent(c);
			return c;
		}

		/// <summary>Swaps the plain Transform for a RectTransform, keeping place, parent and children.</summary>
		internal void ReplaceTransform()
		{
			Transform old = m_Transform;
			var rect = (RectTransform)Component.Create(this, typeof(RectTransform));
			rect.CopyLocal(old);
			rect.m_Parent = old.m_Parent;
			rect.m_Children = old.m_Children;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
			foreach (Transform child in rect.m_Children) child.m_Parent = rect;
			m_Components[0] = rect;
			m_Transform = rect;
			old.m_Destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, false, false).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> found = Collect<T>(true, false, includeInactive);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(true, false, includeInactive).ToArray(); }

		public T GetComponentInParent<T>()
		{
			List<T> found = Collect<T>(false, true, false);
			return found.Count > 0 ? found[0] : default(T);
		}

		/// <summary>Components of a type (an interface too) on this object, and its children depth first or its parents.</summary>
		private List<T> Collect<T>(bool children, bool parents, bool includeInactive)
		{
			Type type = typeof(T);
			var result = new List<T>();
			var objects = new List<GameObject>();
			if (children) Descend(m_Transform, objects);
			else if (parents) for (Transform t = m_Transform; t != null; t = t.m_Parent) objects.Add(t.gameObject);
			else objects.Add(this);
			foreach (GameObject go in objects)
			{
				if ((children || parents) && !includeInactive && !go.ActiveChain) continue;
				foreach (Component c in go.m_Components)
				{
					if (IsAlive(c) && type.IsInstanceOfType(c)) result.Add((T)(object)c);
				}
			}
			return result;
		}

		internal static void Descend(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform child in t.m_Children) Descend(child, into);
		}

		#endregion

		/// <summary>Calls the named method on every component of this object (enabled or not), with the argument if it takes one.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (IsAlive(c)) received |= PlayerLoop.Send(c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
