// Stands in for Unity's Object.Instantiate: a deep copy of the object tree (names, active flags, tags,
// layers, local transforms, components) and of the components' serialized fields, with Unity's rules:
// - serialized: public fields and [SerializeField] ones, not static, const, readonly or [NonSerialized]
//   (on the engine's own components, all their non-[NonSerialized] fields: they stand for Unity's
//   built-in serialized properties);
// - values: primitives, strings, enums and structs copied; arrays and List<T> copied element by element;
//   [Serializable] classes copied field by field as the field's declared type (depth limit 7, as Unity);
//   references to UnityEngine.Object inside the copied tree point at the copies, others are kept;
// - a UnityEvent's listeners (UnityAction delegates, standing for its persistent calls) are kept;
// - as Unity's serialized data never holds null strings, arrays, lists or [Serializable] class values,
//   such a null comes out as "", an empty array or list, or a new instance;
// - every other field keeps what the new instance's constructor gave it.
// The clone's root is named "<name>(Clone)", has no parent, and keeps the original's world position and
// rotation (or those given). A live clone's MonoBehaviours get Awake/OnEnable at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 7;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject rootSource = original as GameObject;
			if ((object)rootSource == null && original is Component)
				rootSource = ((Component)original).m_GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if ((object)rootSource == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(rootSource.m_Transform, map, pairs, true);
			Transform t = root.m_Transform;
			t.m_LocalPosition = position ?? rootSource.m_Transform.position;
			t.m_LocalRotation = rotation ?? rootSource.m_Transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map, 0);
			World.TreeCreated(root);
			return map[original];
		}

		static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool isRoot)
		{
			GameObject from = src.m_GameObject;
			GameObject go = new GameObject(isRoot ? from.name + "(Clone)" : from.name);
			go.m_ActiveSelf = from.m_ActiveSelf;
			go.tag = from.tag;
			go.layer = from.layer;
			if (src is RectTransform)
			{
				Transform.ReplaceWithRect(go);
				((RectTransform)go.m_Transform).m_SizeDelta = ((RectTransform)src).m_SizeDelta;
			}
			Transform t = go.m_Transform;
			t.m_LocalPosition = src.m_LocalPosition;
			t.m_LocalRotation = src.m_LocalRotation;
			t.m_LocalScale = src.m_LocalScale;
			map[from] = go;
			map[src] = t;
			foreach (Component c in from.m_Components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)New(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Children)
			{
				GameObject cg = CloneTree(child, map, pairs, false);
				cg.m_Transform.m_Parent = t;
				t.m_Children.Add(cg.m_Transform);
			}
			return go;
		}

		static object New(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = dst.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
						continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					if (!Serializable(f.FieldType, depth))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
				}
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool Serializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray || IsList(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				if (t.IsArray && t.GetArrayRank() != 1)
					return false;
				return !e.IsArray && !IsList(e) && Serializable(e, depth);
			}
			if (typeof(Delegate).IsAssignableFrom(t))
				return t.Assembly == s_Engine;
			if (t.IsValueType)
				return t.Assembly == s_Engine || (!t.IsGenericType && t.IsSerializable && t.Assembly != typeof(object).Assembly);
			return IsSerializableClass(t) && depth < MaxDepth;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(declared))
			{
				Object o = v as Object;
				Object copy;
				if ((object)o != null && map.TryGetValue(o, out copy))
					return copy;
				return v;
			}
			if (declared == typeof(string))
				return v ?? "";
			if (declared.IsPrimitive || declared.IsEnum || typeof(Delegate).IsAssignableFrom(declared))
				return v;
			if (declared.IsArray)
			{
				Type e = declared.GetElementType();
				Array a = (Array)v;
				Array r = Array.CreateInstance(e, a == null ? 0 : a.Length);
				for (int i = 0; i < r.Length; i++)
					r.SetValue(CopyValue(a.GetValue(i), e, map, depth), i);
				return r;
			}
			if (IsList(declared))
			{
				Type e = declared.GetGenericArguments()[0];
				IList l = (IList)v;
				IList r = (IList)Activator.CreateInstance(declared);
				if (l != null)
				{
					foreach (object x in l)
						r.Add(CopyValue(x, e, map, depth));
				}
				return r;
			}
			if (declared.IsValueType)
			{
				if (declared.Assembly == s_Engine)
					return v;
				object s = Activator.CreateInstance(declared);
				CopyFields(v, s, map, depth + 1);
				return s;
			}
			object n = New(declared);
			if (v != null)
				CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
