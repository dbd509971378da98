/*
 * Holds one JSON value whose kind is set by type: scalars keep their boxed value in value, arrays
 * use list, and objects keep members for lookup and keys for first-set order, so ToJson writes
 * members in the order they were first added. While type is JsonType.None, the first object or
 * array use fixes the kind, and any later use as the other kind throws InvalidOperationException.
 * JsonReader builds instances through SetJsonType, the string indexer and Add, and ToJson walks
 * them back out through JsonWriter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace LitJson
{
	// A JSON value: an object (members in order), an array, a string, a number or a boolean.
	// A JSON null is a null JsonData reference; a member the object lacks also reads as null.
	public class JsonData : IJsonWrapper
	{
		private JsonType type;
		/// <summary>
		/// The boxed scalar for Boolean, Int, Long, Double and String; SetJsonType resets it to
		/// null.
		/// </summary>
		private object value;
		/// <summary>
		/// Non-null only while type is Array.
		/// </summary>
		private List<JsonData> list;
		/// <summary>
		/// Member names in first-set order; non-null, together with members, only while type is
		/// Object.
		/// </summary>
		private List<string> keys;
		private Dictionary<string, JsonData> members;

		public JsonData()
		{
		}

		private JsonData(JsonType type, object value)
		{
			this.type = type;
			this.value = value;
		}

		public bool IsArray { get { return type == JsonType.Array; } }
		public bool IsBoolean { get { return type == JsonType.Boolean; } }
		public bool IsDouble { get { return type == JsonType.Double; } }
		public bool IsInt { get { return type == JsonType.Int; } }
		public bool IsLong { get { return type == JsonType.Long; } }
		public bool IsObject { get { return type == JsonType.Object; } }
		public bool IsString { get { return type == JsonType.String; } }

		public JsonData this[string name]
		{
			// A missing name gives null, the same as a JSON null member; on a JsonType.None
			// instance even this read turns it into an empty object.
			get
			{
				JsonData member;
				EnsureObject().TryGetValue(name, out member);
				return member;
			}
			// A new name is appended to keys, and an existing one keeps its place and only has its
			// value replaced; setting "a", "b", then "a" again writes the order a, b.
			set
			{
				if (!EnsureObject().ContainsKey(name))
				{
					keys.Add(name);
				}
				members[name] = value;
			}
		}

		/// <summary>
		/// Only reaches existing items, so an index past the end throws from List; items are
		/// appended with Add.
		/// </summary>
		public JsonData this[int index]
		{
			get { return EnsureArray()[index]; }
			set { EnsureArray()[index] = value; }
		}

		public ICollection<string> Keys
		{
			get
			{
				EnsureObject();
				return keys;
			}
		}

		public int Count
		{
			// Arrays give their item count; anything else goes through EnsureObject, so a
			// JsonType.None instance becomes an empty object and a scalar throws.
			get
			{
				if (type == JsonType.Array)
				{
					return list.Count;
				}
				return EnsureObject().Count;
			}
		}

		/// <summary>
		/// Wraps the value through ToJsonData and returns its index, so the first Add on an empty
		/// array returns 0.
		/// </summary>
		public int Add(object value)
		{
			EnsureArray().Add(ToJsonData(value));
			return list.Count - 1;
		}

		/// <summary>
		/// Drops any value, items or members held before, so a change of kind starts empty; scalar
		/// kinds leave value null until SetValue fills it.
		/// </summary>
		public void SetJsonType(JsonType type)
		{
			this.type = type;
			value = null;
			list = type == JsonType.Array ? new List<JsonData>() : null;
			keys = type == JsonType.Object ? new List<string>() : null;
			members = type == JsonType.Object ? new Dictionary<string, JsonData>() : null;
		}

		public JsonType GetJsonType()
		{
			return type;
		}

		public string ToJson()
		{
			JsonWriter writer = new JsonWriter();
			ToJson(writer);
			return writer.ToString();
		}

		/// <summary>
		/// Objects and arrays recurse through Write so null members come out as null; every other
		/// kind hands its boxed value to JsonWriter.Write, which picks the JSON form from its
		/// runtime type, and a JsonType.None instance writes null.
		/// </summary>
		public void ToJson(JsonWriter writer)
		{
			switch (type)
			{
			case JsonType.Object:
				writer.WriteObjectStart();
				foreach (string key in keys)
				{
					writer.WritePropertyName(key);
					Write(writer, members[key]);
				}
				writer.WriteObjectEnd();
				break;
			case JsonType.Array:
				writer.WriteArrayStart();
				foreach (JsonData item in list)
				{
					Write(writer, item);
				}
				writer.WriteArrayEnd();
				break;
			default:
				writer.Write(value);
				break;
			}
		}

		/// <summary>
		/// Needed because a JSON null member is stored as a null reference, which cannot call
		/// ToJson itself.
		/// </summary>
		private static void Write(JsonWriter writer, JsonData data)
		{
			if (data == null)
			{
				writer.Write(null);
			}
			else
			{
				data.ToJson(writer);
			}
		}

		// A string gives its text, a number or boolean its .NET text, an object or array its JSON.
		public override string ToString()
		{
			if (type == JsonType.Object || type == JsonType.Array)
			{
				return ToJson();
			}
			// A JsonType.None instance, or a string set to null, prints as an empty string.
			return value == null ? string.Empty : value.ToString();
		}

		/// <summary>
		/// These let ReadValue and ToJsonData return plain values as JsonData.
		/// </summary>
		public static implicit operator JsonData(bool data) { return new JsonData(JsonType.Boolean, data); }
		public static implicit operator JsonData(double data) { return new JsonData(JsonType.Double, data); }
		public static implicit operator JsonData(int data) { return new JsonData(JsonType.Int, data); }
		public static implicit operator JsonData(long data) { return new JsonData(JsonType.Long, data); }
		/// <summary>
		/// A null string stays a null reference, so it reads and writes as a JSON null.
		/// </summary>
		public static implicit operator JsonData(string data) { return data == null ? null : new JsonData(JsonType.String, data); }

		/// <summary>
		/// Each cast runs Convert on the stored value, so an Int reads fine as long or double and a
		/// String holding "12" casts to int 12; string is the only cast here that accepts a null
		/// JsonData.
		/// </summary>
		public static explicit operator bool(JsonData data) { return Convert.ToBoolean(data.value); }
		public static explicit operator double(JsonData data) { return Convert.ToDouble(data.value); }
		public static explicit operator int(JsonData data) { return Convert.ToInt32(data.value); }
		public static explicit operator long(JsonData data) { return Convert.ToInt64(data.value); }
		public static explicit operator string(JsonData data) { return data == null ? null : data.ToString(); }

		public bool GetBoolean() { return (bool)this; }
		public double GetDouble() { return (double)this; }
		public int GetInt() { return (int)this; }
		public long GetLong() { return (long)this; }
		public string GetString() { return (string)this; }

		public void SetBoolean(bool val) { SetValue(JsonType.Boolean, val); }
		public void SetDouble(double val) { SetValue(JsonType.Double, val); }
		public void SetInt(int val) { SetValue(JsonType.Int, val); }
		public void SetLong(long val) { SetValue(JsonType.Long, val); }
		public void SetString(string val) { SetValue(JsonType.String, val); }

		/// <summary>
		/// SetJsonType must run first because it clears value.
		/// </summary>
		private void SetValue(JsonType type, object val)
		{
			SetJsonType(type);
			value = val;
		}

		private Dictionary<string, JsonData> EnsureObject()
		{
			// Example: new JsonData()["x"] = 1 makes the instance an object with one member; a
			// later Add on it throws.
			if (type == JsonType.None)
			{
				SetJsonType(JsonType.Object);
			}
			if (type != JsonType.Object)
			{
				throw new InvalidOperationException("The JsonData instance is not an object");
			}
			return members;
		}

		private List<JsonData> EnsureArray()
		{
			if (type == JsonType.None)
			{
				SetJsonType(JsonType.Array);
			}
			if (type != JsonType.Array)
			{
				throw new InvalidOperationException("The JsonData instance is not an array");
			}
			return list;
		}

		/// <summary>
		/// Only null, JsonData, bool, int, long, double and string are accepted; a float, for
		/// example, throws ArgumentException.
		/// </summary>
		private static JsonData ToJsonData(object obj)
		{
			if (obj == null || obj is JsonData)
			{
				return (JsonData)obj;
			}
			if (obj is bool)
			{
				return (bool)obj;
			}
			if (obj is int)
			{
				return (int)obj;
			}
			if (obj is long)
			{
				return (long)obj;
			}
			if (obj is double)
			{
				return (double)obj;
			}
			if (obj is string)
			{
				return (string)obj;
			}
			throw new ArgumentException("Unable to wrap " + obj.GetType() + " with JsonData");
		}

		// The rest of IList and IOrderedDictionary: no caller uses them.
		IEnumerator IEnumerable.GetEnumerator() { return (type == JsonType.Array ? (IEnumerable)list : EnsureObject().Values).GetEnumerator(); }
		object IList.this[int index] { get { return this[index]; } set { this[index] = ToJsonData(value); } }
		/// <summary>
		/// Positional access by member index is not supported; members are reached by name only.
		/// </summary>
		object IOrderedDictionary.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = ToJsonData(value); } }
		ICollection IDictionary.Keys { get { return (ICollection)Keys; } }
		ICollection IDictionary.Values { get { return EnsureObject().Values; } }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool IDictionary.IsFixedSize { get { return false; } }
		bool IDictionary.IsReadOnly { get { return false; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		void ICollection.CopyTo(Array array, int index) { throw new NotSupportedException(); }
		void IList.Clear() { throw new NotSupportedException(); }
		bool IList.Contains(object value) { throw new NotSupportedException(); }
		int IList.IndexOf(object value) { throw new NotSupportedException(); }
		void IList.Insert(int index, object value) { throw new NotSupportedException(); }
		void IList.Remove(object value) { throw new NotSupportedException(); }
		void IList.RemoveAt(int index) { throw new NotSupportedException(); }
		void IDictionary.Add(object key, object value) { this[(string)key] = ToJsonData(value); }
		void IDictionary.Clear() { throw new NotSupportedException(); }
		/// <summary>
		/// Goes through Keys, so asking a JsonType.None instance turns it into an empty object.
		/// </summary>
		bool IDictionary.Contains(object key) { return Keys.Contains((string)key); }
		IDictionaryEnumerator IDictionary.GetEnumerator() { throw new NotSupportedException(); }
		void IDictionary.Remove(object key) { throw new NotSupportedException(); }
		IDictionaryEnumerator IOrderedDictionary.GetEnumerator() { throw new NotSupportedException(); }
		void IOrderedDictionary.Insert(int index, object key, object value) { throw new NotSupportedException(); }
		void IOrderedDictionary.RemoveAt(int index) { throw new NotSupportedException(); }
	}
}
