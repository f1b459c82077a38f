// Stand-in for the Unity engine's serialization: which fields Instantiate copies and never leaves null,
// the prefab files that Resources.Load reads, and the inspector's field writes. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsSerializableClass(Type t) =>
			!t.IsValueType && t != typeof(string) && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));

		static bool IsList(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

		// The fields Unity serializes: public or [SerializeField], not static, const or [NonSerialized].
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized
						&& !f.Name.Contains('<'))
						yield return f;
		}

		internal static void FillDefaults(object target)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t) || IsSerializableClass(t))
				{
					object value = Activator.CreateInstance(t, true);
					if (!IsList(t)) FillDefaults(value);
					f.SetValue(target, value);
				}
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				if (f.FieldType.IsInterface || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				// Every value-type field is copied into the clone; Unity's serializer keeps custom
				// structs only when they are marked [Serializable], so Instantiate in Unity leaves
				// other custom struct fields at their default.
				if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)
					&& !IsList(f.FieldType) && !IsSerializableClass(f.FieldType)) continue;
				f.SetValue(to, Copy(f.GetValue(from), map));
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array array:
					Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map), i);
					return newArray;
				case IList list:
					var newList = (IList)Activator.CreateInstance(list.GetType());
					foreach (object item in list) newList.Add(Copy(item, map));
					return newList;
			}
			if (value.GetType().IsValueType) return value;
			object copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			return copy;
		}

		// ---- Prefab files ----

		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		internal static Object LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject loaded)) return loaded;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			using JsonDocument json = JsonDocument.Parse(File.ReadAllText(file));
			var named = new Dictionary<string, GameObject>();
			var fields = new List<(Component, JsonElement)>();
			GameObject root;
			Host.buildingAsset = true;
			try { root = Create(json.RootElement, null, named, fields); }
			finally { Host.buildingAsset = false; }
			foreach ((Component component, JsonElement values) in fields)
				foreach (JsonProperty p in values.EnumerateObject())
					Set(component, p.Name, FromJson(p.Value, Field(component.GetType(), p.Name).FieldType, named));
			return prefabs[path] = root;
		}

		static GameObject Create(JsonElement e, Transform parent, Dictionary<string, GameObject> named, List<(Component, JsonElement)> fields)
		{
			var go = new GameObject(e.GetProperty("name").GetString());
			named[go.name] = go;
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("position", out JsonElement position)) go.transform.localPosition = (Vector3)FromJson(position, typeof(Vector3), named);
			if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)FromJson(scale, typeof(Vector3), named);
			if (e.TryGetProperty("components", out JsonElement components))
				foreach (JsonProperty c in components.EnumerateObject())
					fields.Add((go.AddComponent(FindType(c.Name)), c.Value));
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray()) Create(child, go.transform, named, fields);
			return go;
		}

		static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

		static object FromJson(JsonElement e, Type type, Dictionary<string, GameObject> named)
		{
			float At(int i) => e[i].GetSingle();
			if (type == typeof(float)) return e.GetSingle();
			if (type.IsEnum) return Enum.Parse(type, e.GetString());
			if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
			if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
			if (type == typeof(Sprite)) return Sprite.Blank(e.GetProperty("name").GetString(), e.GetProperty("size")[0].GetSingle(), e.GetProperty("size")[1].GetSingle());
			GameObject target = named[e.GetString()];
			return type == typeof(GameObject) ? target : target.GetComponent(type);
		}

		static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
				if (t.GetField(name, Fields) is FieldInfo found) return found;
			throw new MissingFieldException(type.Name, name);
		}

		internal static void Set(object target, string name, object value) => Field(target.GetType(), name).SetValue(target, value);
	}

	/// <summary>
	/// Not part of Unity's API: writes a serialized field, protected or private ones too, as the Unity
	/// editor's inspector does when a scene is made; the start builds its scenes with it.
	/// </summary>
	public static class Inspector
	{
		public static void Set(object target, string field, object value) => Serialization.Set(target, field, value);
	}
}
