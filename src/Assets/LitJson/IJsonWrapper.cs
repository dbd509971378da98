/*
 * Defines the JSON value kinds and a wrapper contract that combines list and ordered-dictionary
 * access with typed getters, setters and serialisation, so one object can represent any JSON
 * value.
 */
using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
	public enum JsonType
	{
		None = 0,
		Object = 1,
		Array = 2,
		String = 3,
		Int = 4,
		Long = 5,
		Double = 6,
		Boolean = 7
	}

	public interface IJsonWrapper : IList, IOrderedDictionary
	{
		bool IsArray { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt { get; }
		bool IsLong { get; }
		bool IsObject { get; }
		bool IsString { get; }

		bool GetBoolean();
		double GetDouble();
		int GetInt();
		JsonType GetJsonType();
		long GetLong();
		string GetString();

		void SetBoolean(bool val);
		void SetDouble(double val);
		void SetInt(int val);
		void SetJsonType(JsonType type);
		void SetLong(long val);
		void SetString(string val);

		string ToJson();
		void ToJson(JsonWriter writer);
	}
}
