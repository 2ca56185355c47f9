// Stand-in for Unity's serialization rules as Instantiate uses them: which fields are serialized, and the deep copy of an object tree.
#pragma warning disable SYSLIB0050 // Unity's rules use the [Serializable] and [NonSerialized] flags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// A field is serialized when it is public or [SerializeField] (in the engine's own classes: any field), not static,
	/// readonly or [NonSerialized], and of a serializable type: a primitive, enum, string, struct, UnityEngine.Object, a
	/// [Serializable] class of the game, or a one-dimensional array or List of those. As in Unity, a [Serializable] class is
	/// stored by value as its declared type, and a null string, array, list or such class reads back as "", empty or a new
	/// instance (nested at most 7 deep).
	/// </summary>
	internal static class Serialized
	{
		private const int MaxDepth = 7;
		private static readonly Assembly s_Engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!(f.IsPublic || t.Assembly == s_Engine || f.IsDefined(typeof(SerializeField), false))) continue;
					if (IsSerializable(f.FieldType)) list.Add(f);
				}
			}
			return s_Fields[type] = list.ToArray();
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		/// <summary>An array or List of type t holding item(i, element type) for i below count.</summary>
		internal static IList NewList(Type t, int count, Func<int, Type, object> item)
		{
			Type et = ElementType(t);
			IList list = t.IsArray ? Array.CreateInstance(et, count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < count; i++)
			{
				if (t.IsArray) list[i] = item(i, et);
				else list.Add(item(i, et));
			}
			return list;
		}

		private static bool IsSerializable(Type t)
		{
			if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return IsElement(ElementType(t));
			return IsElement(t);
		}

		private static bool IsElement(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		/// <summary>A new instance through its parameterless constructor (of any access), or uninitialized if it has none.</summary>
		internal static object New(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>What Unity reads back for a null field of type t.</summary>
		private static object Default(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (!IsSerializableClass(t) || depth >= MaxDepth) return null;
			object o = New(t);
			FillNulls(o, depth + 1);
			return o;
		}

		/// <summary>Replaces the null serialized fields of o as Unity's reading would.</summary>
		internal static void FillNulls(object o, int depth)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				if (f.GetValue(o) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				object d = Default(f.FieldType, depth);
				if (d != null) f.SetValue(o, d);
			}
		}

		internal static void BeforeSerialize(object o) { (o as ISerializationCallbackReceiver)?.OnBeforeSerialize(); }

		internal static void AfterDeserialize(object o) { (o as ISerializationCallbackReceiver)?.OnAfterDeserialize(); }

		#region Copy

		/// <summary>Copies the serialized fields of from into to; references found in map point at their copies.</summary>
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(to.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
			}
		}

		private static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map.TryGetValue(o, out Object copy) ? copy : v;
			if (v == null) return Default(t, depth);
			if (t.IsValueType)
			{
				// v is a boxed copy already; a game struct has its fields copied in place so references in it are remapped.
				if (!t.IsPrimitive && !t.IsEnum && t.Assembly != s_Engine) CopyFields(v, v, map, depth);
				return v;
			}
			if (t == typeof(string)) return v;
			if (t.IsArray || IsList(t))
			{
				var source = (IList)v;
				return NewList(t, source.Count, (i, et) => CopyValue(source[i], et, map, depth));
			}
			if (depth >= MaxDepth) return null;
			BeforeSerialize(v);
			object result = New(t);
			CopyFields(v, result, map, depth + 1);
			AfterDeserialize(result);
			return result;
		}

		/// <summary>
		/// Instantiate: a game object (or a component's game object) is copied with its children, components and their
		/// serialized fields; references into the copied tree point at the copy, others stay. The copy then gets Awake and
		/// OnEnable as AddComponent would. A scriptable object (or another object) is copied field by field.
		/// </summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if (source is null)
			{
				var copy = (Object)New(original.GetType());
				map[original] = copy;
				BeforeSerialize(original);
				CopyFields(original, copy, map, 0);
				AfterDeserialize(copy);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) PlayerLoop.Wake(so);
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(source.m_Transform, null, map, pairs);
			foreach (var p in pairs)
			{
				BeforeSerialize(p.Key);
				CopyFields(p.Key, p.Value, map, 0);
			}
			foreach (var p in pairs) AfterDeserialize(p.Value);
			root.name = source.name + "(Clone)";
			if (place)
			{
				root.m_Transform.m_LocalPosition = position;
				root.m_Transform.m_LocalRotation = rotation;
			}
			PlayerLoop.Refresh(root);
			return map[original];
		}

		private static GameObject CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject from = src.m_GameObject;
			var go = new GameObject(from.name, false, src.GetType());
			go.layer = from.layer;
			go.tag = from.tag;
			go.isStatic = from.isStatic;
			go.m_ActiveSelf = from.m_ActiveSelf;
			go.m_Transform.CopyLocal(src);
			go.m_Transform.SetParentRaw(parent);
			map[from] = go;
			map[src] = go.m_Transform;
			foreach (Component c in from.m_Components)
			{
				if (c is Transform || !Object.IsAlive(c)) continue;
				Component copy = Component.Create(go, c.GetType());
				go.m_Components.Add(copy);
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Children) CloneTree(child, go.m_Transform, map, pairs);
			return go;
		}

		#endregion
	}
}
