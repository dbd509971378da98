using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace LitJson
{
	// Turns JSON text into JsonData or into objects (public fields and properties by name;
	// members the class lacks are skipped), and objects into JSON text.
	public class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			return new JsonReader(json).Read();
		}

		public static T ToObject<T>(string json)
		{
			return (T)ToObject(ToObject(json), typeof(T));
		}

		public static string ToJson(object obj)
		{
			JsonWriter writer = new JsonWriter();
			WriteValue(obj, writer);
			return writer.ToString();
		}

		private static object ToObject(JsonData data, Type type)
		{
			if (data == null)
			{
				// Missing data gives the type's default, e.g. 0 for int, and null for reference
				// types.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(JsonData))
			{
				return data;
			}
			if (type == typeof(string))
			{
				return data.ToString();
			}
			if (type == typeof(char))
			{
				string s = data.ToString();
				// An empty string maps to '\0'.
				return s.Length > 0 ? s[0] : '\0';
			}
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, data.Count);
				for (int i = 0; i < data.Count; i++)
				{
					array.SetValue(ToObject(data[i], elementType), i);
				}
				return array;
			}
			if (data.IsArray)
			{
				// The target type must be an IList with a parameterless constructor. A non-generic
				// list gets JsonData elements.
				IList list = (IList)Activator.CreateInstance(type);
				Type elementType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(JsonData);
				for (int i = 0; i < data.Count; i++)
				{
					list.Add(ToObject(data[i], elementType));
				}
				return list;
			}
			if (data.IsObject)
			{
				object obj = Activator.CreateInstance(type);
				foreach (string key in data.Keys)
				{
					// Lookup is case-sensitive. A public field wins over a property of the same
					// name, and read-only properties are skipped.
					FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
					PropertyInfo property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
					if (field != null)
					{
						field.SetValue(obj, ToObject(data[key], field.FieldType));
					}
					else if (property != null && property.CanWrite)
					{
						property.SetValue(obj, ToObject(data[key], property.PropertyType), null);
					}
				}
				return obj;
			}
			object value = data.IsBoolean ? (object)(bool)data : data.IsDouble ? (object)(double)data : data.IsString ? (object)(string)data : (long)data;
			// Numbers are converted to the member's type, e.g. JSON 3 (read as long) into an int
			// field. A value out of range throws.
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static void WriteValue(object obj, JsonWriter writer)
		{
			if (obj is JsonData)
			{
				((JsonData)obj).ToJson(writer);
			}
			else if (obj == null || obj is string || obj is char || obj is bool || obj.GetType().IsPrimitive)
			{
				writer.Write(obj);
			}
			else if (obj is DateTime)
			{
				// The round-trip "o" format keeps the full precision and the time zone kind.
				writer.Write(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture));
			}
			else if (obj is IEnumerable)
			{
				writer.WriteArrayStart();
				foreach (object item in (IEnumerable)obj)
				{
					WriteValue(item, writer);
				}
				writer.WriteArrayEnd();
			}
			else
			{
				writer.WriteObjectStart();
				foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					writer.WritePropertyName(field.Name);
					WriteValue(field.GetValue(obj), writer);
				}
				foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					// Indexers are skipped because they cannot be read without arguments.
					if (property.CanRead && property.GetIndexParameters().Length == 0)
					{
						writer.WritePropertyName(property.Name);
						WriteValue(property.GetValue(obj, null), writer);
					}
				}
				writer.WriteObjectEnd();
			}
		}
	}
}
