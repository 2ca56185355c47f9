// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject: attachment, enabled state, coroutines, CreateInstance.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A part of a game object. Only GameObject.AddComponent (or a clone or a loaded prefab) attaches one; a component made
	/// with new has no game object and compares equal to null, as in Unity.
	/// </summary>
	public class Component : Object
	{
		[ThreadStatic] private static GameObject s_Owner;

		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_StartPending;

		public Component()
		{
			m_GameObject = s_Owner;
			if (m_GameObject is null) m_Destroyed = true;
		}

		/// <summary>Makes a component for go without attaching it to the list or sending messages.</summary>
		internal static Component Create(GameObject go, Type type)
		{
			GameObject previous = s_Owner;
			s_Owner = go;
			try { return (Component)Activator.CreateInstance(type, true); }
			finally { s_Owner = previous; }
		}

		/// <summary>Whether the component itself is on; Behaviour answers with enabled.</summary>
		internal virtual bool EnabledSelf { get { return true; } }

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.m_Transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}


		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	/// <summary>A component that can be switched off: enabled runs OnEnable/OnDisable when the object is active.</summary>
	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Enabled = true;

		internal override bool EnabledSelf { get { return m_Enabled; } }

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (IsAlive(this) && !m_IsAsset) PlayerLoop.RefreshComponent(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
	}

	/// <summary>A game script: its messages (Awake, Start, Update, ...) are found by name; it runs coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; it then resumes as its yields say. Fails on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine, null); }

		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, null, routine); }

		public void StopAllCoroutines() { Coroutines.StopAll(this); }
	}

	/// <summary>A data object outside the scene. CreateInstance runs Awake and OnEnable.</summary>
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
			PlayerLoop.ScriptableObjects.Add(this);
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			PlayerLoop.Wake(so);
			return so;
		}
	}
}
