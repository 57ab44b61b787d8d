// Blank scene content for the stand-in engine (not Unity API): the serialized fields of a
// component that the host creates, or that a placeholder gains, are filled as a scene would
// leave them, and Instantiate copies serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Blank
	{
		/// <summary>How many blank placeholders an array or list of objects gets.</summary>
		public static int ArraySize = 5;

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		public static void Fill(object target, GameObject owner) { Fill(target, owner, 0); }

		static void Fill(object target, GameObject owner, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object value = f.GetValue(target);
				if (value != null && !(value is Object o && !o)) continue;
				bool hidden = f.IsDefined(typeof(HideInInspector), false);
				object made = Make(f.FieldType, f.Name, owner, hidden, depth);
				if (made != null) f.SetValue(target, made);
			}
		}

		static object Make(Type type, string name, GameObject owner, bool hidden, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				bool objects = typeof(Object).IsAssignableFrom(e);
				Array a = Array.CreateInstance(e, objects && !hidden ? ArraySize : 0);
				for (int i = 0; i < a.Length; i++) a.SetValue(Make(e, name + "_" + i, owner, false, depth), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = type.GetGenericArguments()[0];
				IList l = (IList)Activator.CreateInstance(type);
				if (typeof(Object).IsAssignableFrom(e) && !hidden)
					for (int i = 0; i < ArraySize; i++) l.Add(Make(e, name + "_" + i, owner, false, depth));
				return l;
			}
			// An unset serialized object reference gets a placeholder object here, where a
			// reference left unset in a Unity scene stays null.
			if (typeof(Object).IsAssignableFrom(type)) return hidden ? null : MakeObject(type, name, owner);
			// Nested serializable classes are created and filled only four levels deep here, while
			// Unity's serializer goes ten levels deep.
			if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && depth < 4 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object o = Activator.CreateInstance(type, true);
				Fill(o, owner, depth + 1);
				return o;
			}
			return null;
		}

		static object MakeObject(Type type, string name, GameObject owner)
		{
			bool asset = owner == null || owner.asset;
			Transform parent = owner?.transform;
			if (type == typeof(GameObject)) return Engine.Placeholder(name, parent, false, asset);
			if (typeof(Transform).IsAssignableFrom(type)) return Engine.Placeholder(name, parent, true, asset).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (!Engine.IsEngineType(type) && !asset)
				{
					foreach (GameObject go in Engine.Objects())
						foreach (Component c in go.components)
							if (type.IsInstanceOfType(c) && !c.destroyed && !go.asset) return c;
				}
				Type concrete = Engine.Concrete(type);
				if (concrete == null) return null;
				GameObject holder = Engine.Placeholder(name, parent, true, asset);
				return Engine.AddComponent(holder, concrete, true);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			if (type.IsAbstract) return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		/// <summary>A blank asset of the given type: missing art, or a stats table with blank fields.</summary>
		internal static Object Asset(Type type, string name)
		{
			if (typeof(Component).IsAssignableFrom(type)) return Engine.Prefab(name).GetComponent(type);
			if (type.IsAbstract || type == typeof(Object)) return null;
			Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		/// <summary>Sets the serialized fields named in a JSON object (a data asset of a bundle), as
		/// Unity's JsonUtility.FromJsonOverwrite does.</summary>
		internal static void Overwrite(object target, System.Text.Json.JsonElement values)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
				if (values.TryGetProperty(f.Name, out System.Text.Json.JsonElement v))
					f.SetValue(target, FromJson(v, f.FieldType));
		}

		static object FromJson(System.Text.Json.JsonElement v, Type type)
		{
			if (type == typeof(string)) return v.ToString();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == System.Text.Json.JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
			if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (type.IsArray || list)
			{
				Type e = list ? type.GetGenericArguments()[0] : type.GetElementType();
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (System.Text.Json.JsonElement item in v.EnumerateArray()) items.Add(FromJson(item, e));
				if (list) return items;
				Array a = Array.CreateInstance(e, items.Count);
				items.CopyTo(a, 0);
				return a;
			}
			object o = Activator.CreateInstance(type, true);
			Overwrite(o, v);
			return o;
		}

		/// <summary>Copies the serialized state of one object to its copy, pointing references
		/// inside the copied hierarchy at their copies, as Unity's Instantiate does.</summary>
		internal static void CopySerialized(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map, depth));
		}

		static object CopyValue(object v, object initial, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), null, map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) copy.Add(CopyValue(e, null, map, depth));
				return copy;
			}
			// Copying stops at eight levels of nesting, where Unity's serializer goes to ten, and
			// a deeper field keeps whatever the copy's constructor gave it.
			if (type.IsSerializable && depth < 8 && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				CopySerialized(v, copy, map, depth + 1);
				return copy;
			}
			return initial;
		}
	}
}
