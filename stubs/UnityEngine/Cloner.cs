// Stand-in for Unity's UnityEngine API: the copying behind Object.Instantiate (hierarchy clone with inner references remapped)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [NonSerialized]/[Serializable] are read to mimic what Unity's serializer would copy
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp != null) go = comp.m_gameObject;
			if ((object)go == null)
			{
				// assets (materials, textures, ...): a field by field copy
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				Dictionary<object, object> none = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				CopyFields(original, copy, none);
				copy.m_destroyed = false;
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(go, null, map);
			Transform t = root.m_transform;
			if (place)
			{
				t.m_localPosition = position;
				t.m_localRotation = rotation;
			}
			else
			{
				t.m_localPosition = go.m_transform.position;
				t.m_localRotation = go.m_transform.rotation;
			}
			t.m_localScale = go.m_transform.m_localScale;
			root.m_name = go.m_name + "(Clone)";

			// copy the fields now that every target exists, then let the clones wake up
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component src = pair.Key as Component;
				if ((object)src == null || src is Transform) continue;
				CopyFields(src, pair.Value, map);
				((Component)pair.Value).AfterClone();
			}
			Engine.SyncHierarchy(root);
			return (object)comp != null ? (Object)map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.m_name);
			// the root of a clone keeps the template's own active flag; templates themselves stay hidden
			dst.m_activeSelf = src.m_activeSelf;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.m_transform] = dst.m_transform;
			if ((object)parent != null)
			{
				dst.m_transform.SetParentRaw(parent);
				dst.m_transform.m_localPosition = src.m_transform.m_localPosition;
				dst.m_transform.m_localRotation = src.m_transform.m_localRotation;
				dst.m_transform.m_localScale = src.m_transform.m_localScale;
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = Engine.CreateComponent(c.GetType());
				dst.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_transform.m_children)
				CloneTree(child.m_gameObject, dst.m_transform, map);
			return dst;
		}

		// Engine bookkeeping lives in these classes and is never copied.
		static bool IsBookkeeping(Type declaring)
		{
			return declaring == typeof(Object) || declaring == typeof(Component) || declaring == typeof(MonoBehaviour)
				|| declaring == typeof(GameObject) || declaring == typeof(Transform);
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (s_fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsBookkeeping(t)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					list.Add(f);
			}
			found = list.ToArray();
			s_fields[type] = found;
			return found;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				// Unity does not carry over [NonSerialized] fields or delegates (events); they keep their defaults
				if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				// Every instance field is copied here, private ones too. Unity's Instantiate
				// carries over only the fields its serializer keeps (public or [SerializeField]),
				// so there a private field comes back at its initial value.
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		// Unity objects inside the cloned hierarchy are redirected to their copies; arrays, lists and
		// [Serializable] plain classes are copied (as Unity's serialization would); anything else is shared.
		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 7) return value;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Array array = value as Array;
			if (array != null)
			{
				// In this stub a multidimensional array is shared with the original. Unity's
				// serializer does not handle such arrays, so its clone does not get this one.
				if (array.Rank != 1) return value;
				Array copy = (Array)array.Clone();
				map[value] = copy;
				Type et = type.GetElementType();
				if (!et.IsPrimitive && !et.IsEnum && et != typeof(string))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (type.IsValueType)
			{
				if (type.Assembly == typeof(Object).Assembly || IsSystem(type)) return value;
				object boxed = RuntimeHelpers.GetUninitializedObject(type);
				foreach (FieldInfo f in Fields(type)) f.SetValue(boxed, CopyValue(f.GetValue(value), map, depth + 1));
				return boxed;
			}
			if (type.IsSerializable && !IsSystem(type))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				foreach (FieldInfo f in Fields(type))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			// Other classes, dictionaries among them, are shared by reference here. Unity does not
			// serialize them, so its clone does not hold the original's instance.
			return value;
		}

		static bool IsSystem(Type type)
		{
			string asm = type.Assembly.GetName().Name;
			return asm == "System.Private.CoreLib" || asm.StartsWith("System.") || asm == "mscorlib" || asm == "netstandard";
		}
	}
}
