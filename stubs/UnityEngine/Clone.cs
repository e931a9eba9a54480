// Stands in for Unity's serializer: field defaults on new components and Instantiate's deep clone of a hierarchy.
#pragma warning disable SYSLIB0050 // IsSerializable and IsNotSerialized mirror Unity's own rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, Func<Component>> factories = new Dictionary<Type, Func<Component>>();

		internal static Component Create(Type type, GameObject go)
		{
			if (!factories.TryGetValue(type, out var make))
				factories[type] = make = Expression.Lambda<Func<Component>>(Expression.New(type)).Compile();
			var c = make();
			c.go = go;
			go.comps.Add(c);
			Host.Register(c);
			return c;
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? (original as Component)?.go;
			if (Object.Dead(original) || src == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			var root = CloneTree(src.tr, null, map, pairs);
			foreach (var (from, to) in pairs)
			{
				to.CopyFrom(from);
				if (from is MonoBehaviour) Serializer.Copy(from, to, map);
				Serializer.Defaults(to);
			}
			root.go.objName += "(Clone)";
			root.localPosition = position;
			root.localRotation = rotation;
			foreach (var (_, to) in pairs)
				if (to is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.Live) Host.Awake(mb);
			return map[original];
		}

		static Transform CloneTree(Transform s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(s.go.objName) { tag = s.go.tag, layer = s.go.layer, active = s.go.active };
			map[s.go] = g;
			map[s] = g.tr;
			g.tr.CopyFrom(s);
			if (parent != null)
			{
				g.tr.parentT = parent;
				parent.children.Add(g.tr);
			}
			foreach (var c in s.go.comps.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				var d = Create(c.GetType(), g);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (var ch in s.children.ToArray()) if (!ch.go.destroyed) CloneTree(ch, g.tr, map, pairs);
			return g.tr;
		}
	}

	internal static class Serializer
	{
		enum Kind { None, Value, String, Ref, Array, List, Plain, Class }

		sealed class Field
		{
			public FieldInfo info;
			public Kind kind, elemKind;
			public Type elem;
		}

		static readonly Dictionary<Type, Field[]> plans = new Dictionary<Type, Field[]>();
		static readonly Func<object, object> shallow = (Func<object, object>)typeof(object)
			.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).CreateDelegate(typeof(Func<object, object>));
		const int MaxDepth = 7; // Unity's serializer nests plain classes no deeper

		static Kind KindOf(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return Kind.Value;
			if (t == typeof(string)) return Kind.String;
			if (typeof(Object).IsAssignableFrom(t)) return Kind.Ref;
			if (t == typeof(GUIStyle) || t == typeof(AnimationCurve)) return Kind.Plain;
			if (t.IsClass && !t.IsArray && !t.IsAbstract && t.IsSerializable && !t.IsGenericType && t.Namespace?.StartsWith("System") != true
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly) return Kind.Class;
			return Kind.None;
		}

		static Field[] Plan(Type t)
		{
			if (plans.TryGetValue(t, out var p)) return p;
			var list = new List<Field>();
			for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!f.IsPublic && !f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField")) continue;
					var fd = new Field { info = f, kind = KindOf(f.FieldType) };
					var ft = f.FieldType;
					if (ft.IsArray && ft.GetArrayRank() == 1) { fd.kind = Kind.Array; fd.elem = ft.GetElementType(); }
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { fd.kind = Kind.List; fd.elem = ft.GetGenericArguments()[0]; }
					if (fd.elem != null)
					{
						fd.elemKind = KindOf(fd.elem);
						if (fd.elemKind == Kind.None) fd.kind = Kind.None;
					}
					if (fd.kind != Kind.None) list.Add(fd);
				}
			return plans[t] = list.ToArray();
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Null strings, arrays, lists, GUIStyles, AnimationCurves and plain serializable classes become empty.
		internal static void Defaults(object o, int depth = 0)
		{
			foreach (var f in Plan(o.GetType()))
			{
				object v = f.info.GetValue(o);
				if (v == null)
				{
					switch (f.kind)
					{
						case Kind.String: v = ""; break;
						case Kind.Array: v = System.Array.CreateInstance(f.elem, 0); break;
						case Kind.List:
						case Kind.Plain: v = Activator.CreateInstance(f.info.FieldType); break;
						case Kind.Class: if (depth < MaxDepth) v = New(f.info.FieldType); break;
					}
					if (v != null) f.info.SetValue(o, v);
				}
				if (f.kind == Kind.Class && v != null && depth < MaxDepth) Defaults(v, depth + 1);
			}
		}

		// Copies the serialized fields of from into to; references into the cloned hierarchy point at the clones.
		internal static void Copy(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Plan(from.GetType()))
			{
				object v = f.info.GetValue(from);
				if (v == null) { f.info.SetValue(to, null); continue; }
				switch (f.kind)
				{
					case Kind.Array:
						var src = (System.Array)v;
						var arr = System.Array.CreateInstance(f.elem, src.Length);
						for (int i = 0; i < src.Length; i++) arr.SetValue(Value(f.elemKind, src.GetValue(i), map, depth), i);
						v = arr;
						break;
					case Kind.List:
						var list = (IList)Activator.CreateInstance(f.info.FieldType);
						foreach (var e in (IList)v) list.Add(Value(f.elemKind, e, map, depth));
						v = list;
						break;
					default: v = Value(f.kind, v, map, depth); break;
				}
				f.info.SetValue(to, v);
			}
		}

		static object Value(Kind kind, object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			switch (kind)
			{
				case Kind.Ref: return map.TryGetValue((Object)v, out var m) ? m : v;
				// A shallow MemberwiseClone, so any reference-typed fields inside a GUIStyle or
				// AnimationCurve stay shared between the original and the clone, whereas Unity
				// copies these through its serializer into separate objects.
				case Kind.Plain: return shallow(v);
				case Kind.Class:
					if (depth >= MaxDepth) return null;
					var c = New(v.GetType());
					Copy(v, c, map, depth + 1);
					return c;
				default: return v;
			}
		}
	}
}
