// Stand-in for the Unity engine: Resources.Load from the copied src/Resources, prefab lists, and blank assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Clear()
		{
			foreach (var o in cache.Values) if (o is GameObject go) Engine.DestroyNow(go);
			cache.Clear();
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			if (cache.TryGetValue(key, out var hit) && !Object.IsNull(hit)) return hit;
			Object result = Find(path, type);
			if (result != null) cache[key] = result;
			return result;
		}

		static Object Find(string path, Type type)
		{
			string basePath = Path.Combine(Root, path.Replace('\\', '/'));
			string name = Path.GetFileName(path);
			bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsPrefab && File.Exists(basePath + ".prefab"))
			{
				var prefab = LoadPrefab(basePath + ".prefab", name);
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type);
			}
			// When the requested type is Object and only a .png exists, the result is a blank
			// 2-by-2 Texture2D rather than the image Unity would load.
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (var ext in textExtensions)
					if (File.Exists(basePath + ext))
						return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = name };
				// art the game names is an empty file of its name: a blank texture
				return type == typeof(Object) && File.Exists(basePath + ".png") ? Assets.Blank(typeof(Texture2D), name) : null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			// Unity gives null when no asset exists at the path. Here any other asset type yields
			// a blank asset named after the path whether or not a file exists, with Texture,
			// Collider and Renderer first mapped to a concrete type by Concrete.
			var at = Wiring.Concrete(type);
			return at != null && typeof(Object).IsAssignableFrom(at) ? Assets.Blank(at, name) : null;
		}

		// A line names a component of the prefab's root, or "Child/Path: Type" one of a child's; either may end with
		// "member=value" pairs, the inspector values that the project's jobs need.
		static GameObject LoadPrefab(string file, string name)
		{
			var go = new GameObject(name, true);
			var childLines = new List<string>();
			var rootValues = new List<KeyValuePair<Component, string[]>>();
			foreach (var raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
				if (line.Contains(':')) { childLines.Add(line); continue; }
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var t = ResolveType(words[0]);
				if (t == null) { Debug.LogError("Prefab " + file + ": unknown component type " + words[0]); continue; }
				if (t == typeof(Transform)) continue;
				rootValues.Add(new KeyValuePair<Component, string[]>(Engine.AddComponent(go, t, false), words));
			}
			foreach (var pair in rootValues) SetValues(pair.Key, pair.Value, go);
			// The prefab's references are wired once all its components exist, so they can point at each other.
			foreach (var c in go.components.ToArray()) Wiring.Fill(c);
			foreach (var line in childLines) AddChildComponent(go, line, file);
			return go;
		}

		static void AddChildComponent(GameObject root, string line, string file)
		{
			int colon = line.IndexOf(':');
			string[] words = line.Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var t = ResolveType(words[0]);
			if (t == null) { Debug.LogError("Prefab " + file + ": unknown component type " + words[0]); return; }
			var comp = ChildComponent(root, line.Substring(0, colon).Trim(), t);
			SetValues(comp, words, root);
			Wiring.Fill(comp);
		}

		// The component of that type on the prefab's child at that path; both are made when missing.
		static Component ChildComponent(GameObject root, string path, Type t)
		{
			Transform node = root.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = node.children.FirstOrDefault(c => c.gameObject.name == part);
				if (next == null)
				{
					next = new GameObject(part, true).transform;
					next.SetParent(node, false);
				}
				node = next;
			}
			if (t == typeof(GameObject) || t == typeof(Transform)) return node;
			return node.gameObject.components.FirstOrDefault(c => t.IsInstanceOfType(c)) ?? Engine.AddComponent(node.gameObject, t, false);
		}

		static Component HeldComponent(GameObject root, string path, Type type)
		{
			var comp = ChildComponent(root, path, Wiring.Concrete(type) ?? type);
			Wiring.Fill(comp);
			return comp;
		}

		static void SetValues(Component comp, string[] words, GameObject root)
		{
			foreach (string word in words.Skip(1))
			{
				int eq = word.IndexOf('=');
				string key = word.Substring(0, eq), value = word.Substring(eq + 1);
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				var field = comp.GetType().GetField(key, flags);
				var property = field == null ? comp.GetType().GetProperty(key, flags) : null;
				if (field == null && property == null) { Debug.LogError("Prefab value: " + comp.GetType().Name + " has no member " + key); continue; }
				if (field != null) field.SetValue(comp, Parse(value, field.FieldType, root));
				else property.SetValue(comp, Parse(value, property.PropertyType, root));
			}
		}

		// Values: text, numbers, enum names, an object of the prefab by its path of names (several for an array: "a,b"),
		// an asset or prefab by its Resources path, or a list of named entries ("a,b,c").
		static object Parse(string value, Type type, GameObject root)
		{
			if (type == typeof(string)) return value;
			if (type.IsEnum) return Enum.Parse(type, value);
			bool heldInPrefab = !File.Exists(Path.Combine(Root, value + ".prefab"));
			if (type == typeof(GameObject) && heldInPrefab) return ChildComponent(root, value, type).gameObject;
			if (typeof(Component).IsAssignableFrom(type) && heldInPrefab) return HeldComponent(root, value, type);
			if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
			{
				string[] paths = value.Split(',', StringSplitOptions.RemoveEmptyEntries);
				Array array = Array.CreateInstance(type.GetElementType(), paths.Length);
				for (int i = 0; i < paths.Length; i++) array.SetValue(HeldComponent(root, paths[i], type.GetElementType()), i);
				return array;
			}
			if (typeof(Object).IsAssignableFrom(type)) return Load(value, type);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				var entry = type.GetGenericArguments()[0];
				foreach (string item in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					object o = Activator.CreateInstance(entry);
					entry.GetField("name").SetValue(o, item);
					list.Add(o);
				}
				return list;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		internal static Type ResolveType(string name)
		{
			lock (typeCache)
			{
				if (typeCache.TryGetValue(name, out var t)) return t;
				t = AppDomain.CurrentDomain.GetAssemblies()
					.Select(a => { try { return a.GetType(name, false); } catch { return null; } })
					.FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
				if (t == null)
					foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
					{
						Type[] types;
						try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
						t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
						if (t != null) break;
					}
				if (t != null) typeCache[name] = t;
				return t;
			}
		}
	}

	internal static class Assets
	{
		internal static Object Blank(Type type, string name)
		{
			Object o;
			if (type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(TextAsset)) o = new TextAsset("");
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (Exception) { return null; }
			}
			o.name = Path.GetFileName(name ?? "");
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public byte[] bytes => data;
		public override string ToString() => text;
	}
}
