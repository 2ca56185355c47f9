// Stand-in for Unity's Resources: loads the game's assets from JSON files in the Resources folder beside the program.
//
// Asset files: <AppContext.BaseDirectory>/Resources/<path>.json; Load("A/B") reads Resources/A/B.json (path case-insensitive).
// An asset's name is its file name. Loaded assets are cached per path; a missing path gives null, except for art (a non-
// component engine class such as Sprite, Texture2D, AudioClip, Material, Font, Shader), which gets a blank placeholder named
// after the path. GetBuiltinResource<T> always gives such a placeholder.
//
// A scriptable object (or other engine object) asset:
//   { "type": "Full.Type.Name", "fields": { <field>: <value>, ... } }
// A prefab: game objects in order, a parent listed before its children; the first is the root (named after the file):
//   { "prefab": [ { "name": "Root", "parent": null, "active": true, "layer": 0, "tag": "Untagged",
//                   "position": [x,y,z], "rotation": [x,y,z] (Euler degrees) or [x,y,z,w], "scale": [x,y,z],   (local; optional)
//                   "components": [ { "type": "Full.Type.Name", "enabled": true, "fields": { ... } } ] },
//                 { "name": "Child", "parent": 0, "components": [] } ] }
//   Every object has its Transform; a component of type "UnityEngine.Transform" or "UnityEngine.RectTransform" fills it
//   (RectTransform replaces it) instead of adding one. All keys but "name" and "components" are optional.
// Fields: serialized fields by name (or a [FormerlySerializedAs] name); for the engine's own classes, a public settable
// property of that name too (e.g. "isTrigger", "size", "anchorMin"). Fields not given keep their initial values (null
// strings, arrays, lists and [Serializable] objects become "", empty, or new, as in Unity). Values:
//   numbers, strings, true/false; enums by name ("A" or "A, B" for flags) or number;
//   arrays and lists as JSON arrays; [Serializable] classes and structs as objects of their fields;
//   Vector2/3/4, Quaternion ([x,y,z,w] or Euler [x,y,z]), Color ([r,g,b] or [r,g,b,a]), Rect ([x,y,w,h]) and any struct
//     with a constructor of that many floats as arrays of numbers; LayerMask as a number;
//   a reference to another asset as its resource path: "Prefabs/Thing" (or { "asset": "Prefabs/Thing" });
//     a field of a component type gets that component of the prefab's root;
//   a reference inside the same prefab: { "ref": <object index> } for the game object, or the component of the field's
//     type on it, or { "ref": <index>, "component": "TypeName" } (full or short name) for a given component;
//   an inline scriptable object owned by the asset: { "type": "Full.Type.Name", "fields": { ... } }.
// Loading fills the fields, then calls OnAfterDeserialize (ISerializationCallbackReceiver); scriptable object assets then
// get Awake and OnEnable, as Unity does; prefabs are assets: not in the scene, no messages, not found by FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		private static Dictionary<string, string> s_Files;
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadAsset(path);
			if (Object.IsAlive(asset)) return Pick(asset, systemTypeInstance);
			return IsArt(systemTypeInstance) ? Placeholder(path, systemTypeInstance) : null;
		}

		/// <summary>Every asset of the type in the folder and its subfolders (or at the path itself), in path order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Key(path);
			var result = new List<T>();
			foreach (string key in Files.Keys.OrderBy(k => k, StringComparer.Ordinal))
			{
				if (folder.Length > 0 && key != folder && !key.StartsWith(folder + "/")) continue;
				Object asset = LoadAsset(key);
				if (Object.IsAlive(asset) && Pick(asset, typeof(T)) is T found) result.Add(found);
			}
			return result.ToArray();
		}

		/// <summary>All objects of the type: scene objects, inactive ones and loaded assets.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Object.FindAll(typeof(T), true).ConvertAll(o => (T)o).ToArray();
		}

		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Placeholder(path, typeof(T)); }

		internal static void Clear()
		{
			s_Files = null;
			s_Loaded.Clear();
			s_Placeholders.Clear();
		}

		private static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		private static Dictionary<string, string> Files
		{
			get
			{
				if (s_Files != null) return s_Files;
				s_Files = new Dictionary<string, string>();
				if (!Directory.Exists(Root)) return s_Files;
				foreach (string file in Directory.GetFiles(Root, "*.json", SearchOption.AllDirectories))
				{
					string relative = Path.GetRelativePath(Root, file);
					s_Files[Key(relative.Substring(0, relative.Length - ".json".Length))] = file;
				}
				return s_Files;
			}
		}

		/// <summary>The asset itself if it is of the type, else the component of the type on a prefab's root, else on its children.</summary>
		private static Object Pick(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
				return go.GetComponent(type) ?? Array.Find(go.GetComponentsInChildren<Component>(true), type.IsInstanceOfType);
			return null;
		}

		private static bool IsArt(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract && t != typeof(Object)
				&& t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
		}

		private static Object Placeholder(string path, Type type)
		{
			string key = Key(path) + "|" + type.FullName;
			if (!s_Placeholders.TryGetValue(key, out Object o) || !o)
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileNameWithoutExtension(path);
				o.m_IsAsset = true;
				s_Placeholders[key] = o;
			}
			return o;
		}

		private static Object LoadAsset(string path)
		{
			string key = Key(path);
			if (s_Loaded.TryGetValue(key, out Object cached)) return cached;
			if (!Files.TryGetValue(key, out string file)) return null;
			return new Reader(file).Read(key);
		}

		internal static Type ResolveType(string name)
		{
			if (name == null) return null;
			if (s_Types.TryGetValue(name, out Type t)) return t;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = asm.GetType(name, false);
				if (t != null) return s_Types[name] = t;
			}
			return null;
		}

		/// <summary>Reads one asset file; the asset is cached before its fields are read, so assets may refer to each other.</summary>
		private sealed class Reader
		{
			private readonly string m_File;
			private readonly List<GameObject> m_Objects = new List<GameObject>();

			internal Reader(string file) { m_File = file; }

			internal Object Read(string key)
			{
				JObject json = JObject.Parse(File.ReadAllText(m_File));
				string name = Path.GetFileNameWithoutExtension(m_File);
				if (json["prefab"] is JArray entries) return ReadPrefab(key, name, entries);
				Object asset = Create(json, name);
				if (asset is null) return null;
				s_Loaded[key] = asset;
				Finish(asset, json);
				return asset;
			}

			/// <summary>A scriptable object (or other engine object) from {"type", "fields"}, not yet filled.</summary>
			private Object Create(JObject json, string name)
			{
				Type type = ResolveType((string)json["type"]);
				if (type == null || !typeof(Object).IsAssignableFrom(type))
				{
					Debug.LogError("Resources (" + m_File + "): unknown asset type '" + json["type"] + "'.");
					return null;
				}
				var asset = (Object)Serialized.New(type);
				asset.name = (string)json["name"] ?? name;
				asset.m_IsAsset = true;
				return asset;
			}

			private void Finish(Object asset, JObject json)
			{
				Fill(asset, json["fields"] as JObject, 0);
				Serialized.AfterDeserialize(asset);
				if (asset is ScriptableObject so) PlayerLoop.Wake(so);
			}

			private GameObject ReadPrefab(string key, string name, JArray entries)
			{
				var filled = new List<KeyValuePair<Component, JObject>>();
				foreach (JObject entry in entries)
				{
					var components = (entry["components"] as JArray ?? new JArray()).Cast<JObject>().ToList();
					bool rect = components.Exists(c => (string)c["type"] == typeof(RectTransform).FullName);
					var go = new GameObject((string)entry["name"] ?? (m_Objects.Count == 0 ? name : "GameObject"), true, rect ? typeof(RectTransform) : typeof(Transform));
					go.m_ActiveSelf = (bool?)entry["active"] ?? true;
					go.layer = (int?)entry["layer"] ?? 0;
					go.tag = (string)entry["tag"] ?? "Untagged";
					if (entry["parent"] != null && entry["parent"].Type != JTokenType.Null) go.m_Transform.SetParentRaw(m_Objects[(int)entry["parent"]].m_Transform);
					if (entry["position"] != null) go.m_Transform.m_LocalPosition = (Vector3)Value(entry["position"], typeof(Vector3), null, 0);
					if (entry["rotation"] != null) go.m_Transform.m_LocalRotation = (Quaternion)Value(entry["rotation"], typeof(Quaternion), null, 0);
					if (entry["scale"] != null) go.m_Transform.m_LocalScale = (Vector3)Value(entry["scale"], typeof(Vector3), null, 0);
					m_Objects.Add(go);
					foreach (JObject c in components)
					{
						Type type = ResolveType((string)c["type"]);
						if (type == null || !typeof(Component).IsAssignableFrom(type))
						{
							Debug.LogError("Resources (" + m_File + "): unknown component type '" + c["type"] + "'.");
							continue;
						}
						Component component = go.m_Transform;
						if (!typeof(Transform).IsAssignableFrom(type))
						{
							component = Component.Create(go, type);
							go.m_Components.Add(component);
						}
						component.m_IsAsset = true;
						if (component is Behaviour b && c["enabled"] != null) b.m_Enabled = (bool)c["enabled"];
						filled.Add(new KeyValuePair<Component, JObject>(component, c["fields"] as JObject));
					}
				}
				if (m_Objects.Count == 0) return null;
				s_Loaded[key] = m_Objects[0];
				foreach (var p in filled) Fill(p.Key, p.Value, 0);
				foreach (var p in filled) Serialized.AfterDeserialize(p.Key);
				return m_Objects[0];
			}

			private void Fill(object target, JObject fields, int depth)
			{
				Type type = target.GetType();
				FieldInfo[] all = Serialized.Fields(type);
				foreach (JProperty p in fields?.Properties() ?? Enumerable.Empty<JProperty>())
				{
					FieldInfo f = Array.Find(all, x => x.Name == p.Name)
						?? Array.Find(all, x => x.GetCustomAttributes<FormerlySerializedAsAttribute>().Any(a => a.oldName == p.Name));
					try
					{
						if (f != null)
						{
							f.SetValue(target, Value(p.Value, f.FieldType, f.GetValue(target), depth));
							continue;
						}
						PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
						if (prop != null && prop.SetMethod != null && prop.SetMethod.IsPublic && prop.DeclaringType.Assembly == typeof(Object).Assembly)
						{
							prop.SetValue(target, Value(p.Value, prop.PropertyType, null, depth));
							continue;
						}
						Debug.LogWarning("Resources (" + m_File + "): " + type.FullName + " has no serialized field '" + p.Name + "'.");
					}
					catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is ArgumentOutOfRangeException || e is Newtonsoft.Json.JsonException)
					{
						Debug.LogError("Resources (" + m_File + "): cannot read " + type.FullName + "." + p.Name + ": " + e.Message);
					}
				}
				Serialized.FillNulls(target, depth);
			}

			private object Value(JToken token, Type t, object existing, int depth)
			{
				if (token.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
				if (typeof(Object).IsAssignableFrom(t)) return Reference(token, t);
				if (t == typeof(string)) return (string)token;
				Type underlying = Nullable.GetUnderlyingType(t);
				if (underlying != null) return Value(token, underlying, null, depth);
				if (t.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, (long)token);
				if (t.IsPrimitive || t == typeof(decimal)) return token.ToObject(t);
				if (t.IsArray || Serialized.IsList(t))
				{
					var items = (JArray)token;
					return Serialized.NewList(t, items.Count, (i, et) => Value(items[i], et, null, depth));
				}
				if (token is JArray numbers && t.IsValueType)
				{
					object[] n = numbers.Select(x => (object)(float)x).ToArray();
					if (t == typeof(Quaternion) && n.Length == 3) return Quaternion.Euler((float)n[0], (float)n[1], (float)n[2]);
					ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == n.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
					if (ctor != null) return ctor.Invoke(n);
				}
				if (token is JValue)
				{
					MethodInfo implicitFrom = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t
						&& (m.GetParameters()[0].ParameterType.IsPrimitive || m.GetParameters()[0].ParameterType == typeof(string)));
					if (implicitFrom != null) return implicitFrom.Invoke(null, new[] { token.ToObject(implicitFrom.GetParameters()[0].ParameterType) });
				}
				if (token is JObject fields)
				{
					object target = existing ?? Serialized.New(t);
					Fill(target, fields, depth + 1);
					Serialized.AfterDeserialize(target);
					return target;
				}
				throw new FormatException(token.ToString(Newtonsoft.Json.Formatting.None) + " does not fit " + t.Name);
			}

			private Object Reference(JToken token, Type t)
			{
				var spec = token as JObject;
				string path = token.Type == JTokenType.String ? (string)token : (string)spec?["asset"];
				if (path != null)
				{
					if (path.Length == 0) return null;
					Object asset = Load(path, t);
					if (asset is null) Debug.LogWarning("Resources (" + m_File + "): no " + t.Name + " at '" + path + "'.");
					return asset;
				}
				if (spec?["ref"] != null)
				{
					GameObject go = m_Objects[(int)spec["ref"]];
					string component = (string)spec["component"];
					if (component == null && t.IsInstanceOfType(go)) return go;
					foreach (Component c in go.m_Components)
					{
						if (component == null ? t.IsInstanceOfType(c) : c.GetType().FullName == component || c.GetType().Name == component) return c;
					}
					Debug.LogWarning("Resources (" + m_File + "): object " + spec["ref"] + " has no " + (component ?? t.Name) + ".");
					return null;
				}
				if (spec?["type"] != null)
				{
					Object inline = Create(spec, "");
					if (inline != null) Finish(inline, spec);
					return inline;
				}
				throw new FormatException(token.ToString(Newtonsoft.Json.Formatting.None) + " is not a reference");
			}
		}
	}
}
