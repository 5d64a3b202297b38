// Stand-in for Unity's Instantiate: copies a GameObject hierarchy and its components' serialized fields, with the
// references inside the copy pointing into the copy, then wakes the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly object keep = new object();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				throw new ArgumentException("Only GameObjects and components can be instantiated here: " + original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.isTemplate = true;
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			copy.isTemplate = false;
			foreach (GameObject go in copy.Subtree().Where(go => go.activeInHierarchy).ToList())
				foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
					behaviour.Wake();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.isTemplate = true;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			Transform from = source.transform, to = go.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component component in source.components.Skip(1))
			{
				Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.owner = go;
				go.components.Add(clone);
				map[component] = clone;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null)
					((Behaviour)clone).isEnabled = behaviour.isEnabled;
			}
			foreach (Transform child in from.children)
			{
				GameObject childCopy = CopyTree(child.owner, map);
				childCopy.isTemplate = false;
				childCopy.transform.parentTransform = to;
				to.children.Add(childCopy.transform);
			}
			return go;
		}

		// The stand-ins' own state is copied whole; the game's classes keep Unity's rule: public fields only.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// For the game's classes a private field marked SerializeField is skipped too,
					// though Unity copies it.
					if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType) || !stub && (!field.IsPublic || field.IsInitOnly))
						continue;
					object value = CopyValue(field.GetValue(from), stub, map);
					if (value != keep)
						field.SetValue(to, value);
				}
			}
		}

		static object CopyValue(object value, bool stub, Dictionary<Object, Object> map)
		{
			// Every struct is copied whole here; Unity copies a custom struct only when it is
			// marked Serializable, and then only its serialized fields.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), stub, map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, stub, map));
				return copy;
			}
			if (type.IsSerializable && !stub && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return stub ? value : keep;
		}
	}
}
