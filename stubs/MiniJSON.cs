// Stands in for MiniJSON (the global class MiniJSON and its MiniJsonExtensions), written from the
// game's callers: MiniJSON.jsonDecode(string), MiniJSON.jsonEncode(object) and Hashtable.toJson().
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	// JSON text to Hashtable (object), ArrayList (array), string, long or double (number), bool or null.
	// Text that is not JSON gives null.
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int pos = 0;
		try
		{
			object value = ReadValue(json, ref pos);
			SkipSpace(json, ref pos);
			return pos == json.Length ? value : null;
		}
		catch (SystemException)
		{
			return null;
		}
	}

	// IDictionary to a JSON object, any other IEnumerable (ArrayList, arrays, lists) to an array;
	// strings, chars, bools and numbers as themselves; anything else as its text.
	public static string jsonEncode(object json)
	{
		StringBuilder text = new StringBuilder();
		Write(json, text);
		return text.ToString();
	}

	private static void Write(object value, StringBuilder text)
	{
		if (value == null)
		{
			text.Append("null");
		}
		else if (value is bool)
		{
			text.Append((bool)value ? "true" : "false");
		}
		else if (value is double || value is float)
		{
			text.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value.GetType().IsPrimitive && !(value is char) || value is decimal)
		{
			text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else if (value is IDictionary)
		{
			text.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first)
				{
					text.Append(',');
				}
				first = false;
				WriteString(entry.Key.ToString(), text);
				text.Append(':');
				Write(entry.Value, text);
			}
			text.Append('}');
		}
		else if (value is IEnumerable && !(value is string))
		{
			text.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
				{
					text.Append(',');
				}
				first = false;
				Write(item, text);
			}
			text.Append(']');
		}
		else
		{
			WriteString(value.ToString(), text);
		}
	}

	private static void WriteString(string s, StringBuilder text)
	{
		text.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"': text.Append("\\\""); break;
			case '\\': text.Append("\\\\"); break;
			case '\n': text.Append("\\n"); break;
			case '\r': text.Append("\\r"); break;
			case '\t': text.Append("\\t"); break;
			default:
				if (c < ' ')
				{
					text.AppendFormat("\\u{0:x4}", (int)c);
				}
				else
				{
					text.Append(c);
				}
				break;
			}
		}
		text.Append('"');
	}

	private static object ReadValue(string json, ref int pos)
	{
		SkipSpace(json, ref pos);
		if (pos >= json.Length)
		{
			throw new FormatException();
		}
		char c = json[pos];
		if (c == '{')
		{
			pos++;
			Hashtable table = new Hashtable();
			if (!Next(json, ref pos, '}'))
			{
				do
				{
					SkipSpace(json, ref pos);
					string key = ReadString(json, ref pos);
					Expect(json, ref pos, ':');
					table[key] = ReadValue(json, ref pos);
				} while (Next(json, ref pos, ','));
				Expect(json, ref pos, '}');
			}
			return table;
		}
		if (c == '[')
		{
			pos++;
			ArrayList list = new ArrayList();
			if (!Next(json, ref pos, ']'))
			{
				do
				{
					list.Add(ReadValue(json, ref pos));
				} while (Next(json, ref pos, ','));
				Expect(json, ref pos, ']');
			}
			return list;
		}
		if (c == '"')
		{
			return ReadString(json, ref pos);
		}
		foreach (string word in new string[] { "true", "false", "null" })
		{
			if (string.CompareOrdinal(json, pos, word, 0, word.Length) == 0)
			{
				pos += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = pos;
		while (pos < json.Length && "+-0123456789.eE".IndexOf(json[pos]) >= 0)
		{
			pos++;
		}
		string number = json.Substring(start, pos - start);
		long l;
		// Number text that fits a long comes back as a long here, whereas MiniJSON's own parser
		// gives a double for every number, so callers that cast to double behave differently.
		if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
		{
			return l;
		}
		return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	private static string ReadString(string json, ref int pos)
	{
		Expect(json, ref pos, '"');
		StringBuilder s = new StringBuilder();
		while (json[pos] != '"')
		{
			char c = json[pos++];
			if (c == '\\')
			{
				c = json[pos++];
				switch (c)
				{
				case 'b': c = '\b'; break;
				case 'f': c = '\f'; break;
				case 'n': c = '\n'; break;
				case 'r': c = '\r'; break;
				case 't': c = '\t'; break;
				case 'u':
					c = (char)int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					pos += 4;
					break;
				}
			}
			s.Append(c);
		}
		pos++;
		return s.ToString();
	}

	private static bool Next(string json, ref int pos, char c)
	{
		SkipSpace(json, ref pos);
		if (pos < json.Length && json[pos] == c)
		{
			pos++;
			return true;
		}
		return false;
	}

	private static void Expect(string json, ref int pos, char c)
	{
		if (!Next(json, ref pos, c))
		{
			throw new FormatException();
		}
	}

	private static void SkipSpace(string json, ref int pos)
	{
		while (pos < json.Length && char.IsWhiteSpace(json[pos]))
		{
			pos++;
		}
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj)
	{
		return MiniJSON.jsonEncode(obj);
	}
}
