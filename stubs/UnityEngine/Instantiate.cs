// Stand-in for the Unity engine: cloning for Instantiate, and the wiring of inspector fields on new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Engine.BeginBuild();
			GameObject root;
			try
			{
				root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component sc && !(sc is Transform))
						CopyFields(sc, (Component)pair.Value, map);
				if (parent != null) root.transform.SetParent(parent, worldStays);
				else if (!position.HasValue) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
			}
			finally { Engine.EndBuild(); }
			if (root.activeInHierarchy) Engine.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, placeholder = src.placeholder };
			go.activeSelfValue = src.activeSelfValue;
			map[src] = go;
			if (src.transform is RectTransform) go.SetTransform(new RectTransform());
			go.transform.CopyLocal(src.transform);
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children)
			{
				if (child.destroyed) continue;
				var cc = CloneTree(child.gameObject, map);
				cc.transform.parentValue = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					object v = f.GetValue(src);
					if (Copy(v, map, 0, out object nv)) f.SetValue(dst, nv);
				}
		}

		// Returns false when the destination keeps its own (fresh) value, as Unity does for what it does not serialize.
		static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
			if (depth > 4) return true;
			if (v is Array arr)
			{
				var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { Copy(arr.GetValue(i), map, depth + 1, out var e); na.SetValue(e, i); }
				result = na;
				return true;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) { Copy(item, map, depth + 1, out var e); nl.Add(e); }
				result = nl;
				return true;
			}
			if (Wiring.PlainSerializable(t))
			{
				var no = RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(Fields))
					{
						Copy(f.GetValue(v), map, depth + 1, out var e);
						f.SetValue(no, e);
					}
				result = no;
				return true;
			}
			return false;
		}
	}

	/// <summary>Fills a new component's null inspector fields as a prefab or scene whose references are all set would.</summary>
	internal static class Wiring
	{
		const int MaxDepth = 4;
		static int depth;
		static readonly HashSet<string> engineAssemblies = new HashSet<string> { "UnityEngine", "Plugins" };

		internal static Type Concrete(Type t)
		{
			if (t == typeof(Texture)) return typeof(Texture2D);
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			return t.IsAbstract || t.IsInterface ? null : t;
		}

		/// <summary>A [Serializable] class of the game or a plug-in, which Unity stores by value.</summary>
		internal static bool PlainSerializable(Type t) =>
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
			&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

		internal static void Fill(Component comp)
		{
			if (depth >= MaxDepth || engineAssemblies.Contains(comp.GetType().Assembly.GetName().Name)) return;
			depth++;
			try
			{
				for (Type t = comp.GetType(); t != null && !engineAssemblies.Contains(t.Assembly.GetName().Name); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f) && f.GetValue(comp) == null)
						{
							var v = Make(f.FieldType, f.Name, comp);
							if (v != null) f.SetValue(comp, v);
						}
			}
			finally { depth--; }
		}

		static object Make(Type type, string name, Component owner)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			// Unity never creates objects to fill empty references. Here a null GameObject,
			// Transform or RectTransform field instead gets a child of the owner named after the
			// field, either found or made by Child.
			if (type == typeof(GameObject)) return Child(owner, name).gameObject;
			if (type == typeof(Transform)) return Child(owner, name);
			if (type == typeof(RectTransform)) return Child(owner, name).gameObject.UseRectTransform();
			// Unity leaves an unset component field null. Here it takes the first matching
			// component on the owner or its ancestors. Failing that, it takes one found or added
			// on a child named after the field.
			if (typeof(Component).IsAssignableFrom(type))
			{
				for (Transform t = owner.transform; t != null; t = t.parentValue)
					foreach (var c in t.gameObject.components)
						if (!c.destroyed && type.IsInstanceOfType(c)) return c;
				var ct = Concrete(type);
				if (ct == null) return null;
				var child = Child(owner, name);
				return child.gameObject.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)) ?? Engine.AddComponent(child.gameObject, ct);
			}
			// Unity leaves an unset asset field null. Here it gets a blank asset named after the
			// field whenever the type maps to a concrete one.
			if (typeof(Object).IsAssignableFrom(type))
			{
				var at = Concrete(type);
				if (at == null) return null;
				return Assets.Blank(at, name);
			}
			if (PlainSerializable(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				if (depth >= MaxDepth) return null;
				object o;
				try { o = Activator.CreateInstance(type); } catch { return null; }
				depth++;
				try { FillPlain(o, owner); } finally { depth--; }
				return o;
			}
			return null;
		}

		static void FillPlain(object o, Component owner)
		{
			for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(o) != null) continue;
					var v = Make(f.FieldType, f.Name, owner);
					if (v != null) f.SetValue(o, v);
				}
		}

		// A child of that name that the prefab already holds, else a placeholder.
		static Transform Child(Component owner, string name)
		{
			var held = owner.transform.children.FirstOrDefault(c => c.gameObject.name == name);
			if (held != null) return held;
			var go = new GameObject(name, owner.gameObject.template) { placeholder = true };
			go.transform.SetParent(owner.transform, false);
			return go.transform;
		}
	}
}
