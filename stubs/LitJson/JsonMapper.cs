// Stand-in for the game's customised LitJson (not the original library): public fields with type names, over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace LitJson
{
	public class JsonMapper
	{
		const string TypeKey = "$type";
		const int MaxDepth = 100;
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static string ToJson(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					WriteValue(writer, obj, 0);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T ToObject<T>(string json)
		{
			return (T)ReadValue(Parse(json), typeof(T));
		}

		public static JsonData ToObject(string json)
		{
			return new JsonData(Parse(json));
		}

		/// <summary>Builds back the object whose type name was written at the top of the text.</summary>
		public static object ToNamedObject(string json)
		{
			return ReadValue(Parse(json), typeof(object));
		}

		static JsonElement Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return doc.RootElement.Clone();
			}
		}

		static bool IsUnityObject(Type t)
		{
			for (; t != null; t = t.BaseType)
			{
				if (t.FullName == "UnityEngine.Object") return true;
			}
			return false;
		}

		static FieldInfo[] Fields(Type t)
		{
			lock (fieldCache)
			{
				if (!fieldCache.TryGetValue(t, out FieldInfo[] fields))
				{
					// A field hidden by a derived one of the same name is left out.
					fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance)
						.GroupBy(f => f.Name).Select(g => g.First()).ToArray();
					fieldCache[t] = fields;
				}
				return fields;
			}
		}

		static string[] ExceptFields(object obj)
		{
			MethodInfo m = obj.GetType().GetMethod("exceptFields", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (m == null || m.ReturnType != typeof(string[])) return null;
			return m.Invoke(obj, null) as string[];
		}

		static void WriteValue(Utf8JsonWriter w, object value, int depth)
		{
			if (depth > MaxDepth) throw new InvalidOperationException("Max allowed object depth reached while trying to export from type " + value?.GetType());
			if (value == null || value is Delegate || IsUnityObject(value.GetType())) { w.WriteNullValue(); return; }
			switch (value)
			{
				case string s: w.WriteStringValue(s); return;
				case bool b: w.WriteBooleanValue(b); return;
				case char c: w.WriteStringValue(c.ToString()); return;
				case float f:
					if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
					return;
				case double d:
					if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
					return;
				case decimal m: w.WriteNumberValue(m); return;
				case Enum e: w.WriteNumberValue(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
				case ulong ul: w.WriteNumberValue(ul); return;
				case IConvertible conv when value.GetType().IsPrimitive: w.WriteNumberValue(conv.ToInt64(CultureInfo.InvariantCulture)); return;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in dict)
					{
						w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
						WriteValue(w, entry.Value, depth + 1);
					}
					w.WriteEndObject();
					return;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object item in list) WriteValue(w, item, depth + 1);
					w.WriteEndArray();
					return;
			}
			Type type = value.GetType();
			string[] except = ExceptFields(value);
			w.WriteStartObject();
			if (!type.IsValueType) w.WriteString(TypeKey, type.FullName);
			foreach (FieldInfo f in Fields(type))
			{
				if (except != null && Array.IndexOf(except, f.Name) >= 0) continue;
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(value), depth + 1);
			}
			w.WriteEndObject();
		}

		static Type FindType(string name)
		{
			lock (typeCache)
			{
				if (!typeCache.TryGetValue(name, out Type t))
				{
					t = Type.GetType(name);
					foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
					{
						if (t != null) break;
						t = asm.GetType(name);
					}
					typeCache[name] = t;
				}
				return t;
			}
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			Type e = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return e == null ? typeof(object) : e.GetGenericArguments()[0];
		}

		static object ReadValue(JsonElement json, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			switch (json.ValueKind)
			{
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return json.GetBoolean();
				case JsonValueKind.String:
					return ReadScalar(json.GetString(), type);
				case JsonValueKind.Number:
					if (type == typeof(object) || type == typeof(double)) return json.GetDouble();
					if (type == typeof(float)) return json.GetSingle();
					if (type == typeof(decimal)) return json.GetDecimal();
					if (type == typeof(string)) return json.GetRawText();
					return ReadScalar(json.TryGetInt64(out long l) ? l : (object)json.GetDouble(), type);
				case JsonValueKind.Array:
					Type elementType = ElementType(type);
					IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
					foreach (JsonElement e in json.EnumerateArray()) items.Add(ReadValue(e, elementType));
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(elementType, items.Count);
						items.CopyTo(array, 0);
						return array;
					}
					if (type.IsAssignableFrom(items.GetType())) return items;
					object collection = Activator.CreateInstance(type, true);
					MethodInfo add = type.GetMethod("Add", new[] { elementType });
					foreach (object item in items) add.Invoke(collection, new[] { item });
					return collection;
			}
			if (json.TryGetProperty(TypeKey, out JsonElement typeName))
			{
				Type named = FindType(typeName.GetString());
				if (named != null && type.IsAssignableFrom(named)) type = named;
			}
			if (type == typeof(object)) return null;
			object obj = Activator.CreateInstance(type, true);
			if (obj is IDictionary dict)
			{
				Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				foreach (JsonProperty p in json.EnumerateObject()) dict[ReadScalar(p.Name, args[0])] = ReadValue(p.Value, args[1]);
				return obj;
			}
			foreach (FieldInfo f in Fields(type))
			{
				if (json.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, ReadValue(v, f.FieldType));
			}
			return obj;
		}

		static object ReadScalar(object value, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(object) || type.IsInstanceOfType(value)) return value;
			if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
			if (type == typeof(char)) return ((string)value)[0];
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
