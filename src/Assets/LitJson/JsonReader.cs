/*
 * Parses JSON text into JsonData by recursive descent over a single cursor, pos. ReadValue looks
 * at the first non-space character to pick an object, an array, a string, a literal or a number,
 * and Read then requires that only whitespace follows. Every helper moves pos past what it
 * consumed, and each error reports the position where reading stopped.
 */
using System.Globalization;
using System.Text;

namespace LitJson
{
	// Reads JSON text into JsonData. Integers become int, or long when too large for int;
	// numbers with a fraction or exponent become double. Bad text throws JsonException.
	public class JsonReader
	{
		private string json;
		private int pos;

		public JsonReader(string json)
		{
			// Null text is read as empty, so Read then throws "Unexpected end of input".
			this.json = json ?? string.Empty;
		}

		// Reads the whole text as one value; a JSON null gives null.
		public JsonData Read()
		{
			JsonData data = ReadValue();
			SkipSpace();
			// Example: "1 2" reads 1, skips the space and throws "Unexpected character at position
			// 2".
			if (pos < json.Length)
			{
				throw Error("Unexpected character");
			}
			return data;
		}

		private JsonData ReadValue()
		{
			SkipSpace();
			if (pos >= json.Length)
			{
				throw Error("Unexpected end of input");
			}
			JsonData data = new JsonData();
			switch (json[pos])
			{
			case '{':
				pos++;
				data.SetJsonType(JsonType.Object);
				// Next skips whitespace first, so "{ }" reads as an empty object; member names
				// must be quoted, and a repeated name keeps its first position but takes the last
				// value.
				if (!Next('}'))
				{
					do
					{
						SkipSpace();
						string name = ReadString();
						Expect(':');
						data[name] = ReadValue();
					} while (Next(','));
					Expect('}');
				}
				return data;
			case '[':
				pos++;
				data.SetJsonType(JsonType.Array);
				if (!Next(']'))
				{
					do
					{
						// A null element is stored as a null reference, so the array keeps its
						// length.
						data.Add(ReadValue());
					} while (Next(','));
					Expect(']');
				}
				return data;
			case '"':
				return ReadString();
			}
			// Matched by ordinal comparison, so only lowercase true, false and null are literals.
			if (Word("true"))
			{
				return true;
			}
			if (Word("false"))
			{
				return false;
			}
			if (Word("null"))
			{
				return null;
			}
			return ReadNumber();
		}

		/// <summary>
		/// Collects the run of sign, digit, dot and exponent characters, then tries int, long and
		/// double in turn: "12" gives int, "3000000000" gives long, "1.5" and "1e3" give double,
		/// and an integer too large for long falls through to double.
		/// </summary>
		private JsonData ReadNumber()
		{
			int start = pos;
			while (pos < json.Length && "+-0123456789.eE".IndexOf(json[pos]) >= 0)
			{
				pos++;
			}
			string text = json.Substring(start, pos - start);
			int i;
			long l;
			double d;
			if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
			{
				if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
				{
					return i;
				}
				if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
				{
					return l;
				}
			}
			if (text.Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			// No number could be read, as for a letter, so the cursor goes back to its start and
			// the error reports that position.
			pos = start;
			throw Error("Unexpected character");
		}

		private string ReadString()
		{
			if (pos >= json.Length || json[pos] != '"')
			{
				throw Error("Expected a string");
			}
			pos++;
			StringBuilder s = new StringBuilder();
			while (pos < json.Length && json[pos] != '"')
			{
				char c = json[pos++];
				if (c == '\\' && pos < json.Length)
				{
					c = json[pos++];
					// Any escape not listed keeps the escaped character itself, so \" gives ", \\
					// gives \ and \/ gives /.
					switch (c)
					{
					case 'b': c = '\b'; break;
					case 'f': c = '\f'; break;
					case 'n': c = '\n'; break;
					case 'r': c = '\r'; break;
					case 't': c = '\t'; break;
					case 'u':
						int code;
						if (pos + 4 > json.Length || !int.TryParse(json.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							throw Error("Bad \\u escape");
						}
						c = (char)code;
						pos += 4;
						break;
					}
				}
				s.Append(c);
			}
			// The text ended before a closing quote.
			if (pos >= json.Length)
			{
				throw Error("Unterminated string");
			}
			pos++;
			return s.ToString();
		}

		private bool Word(string word)
		{
			if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0)
			{
				return false;
			}
			pos += word.Length;
			return true;
		}

		/// <summary>
		/// Consumes the character only when it matches, which lets callers test for an optional
		/// comma or closing bracket.
		/// </summary>
		private bool Next(char c)
		{
			SkipSpace();
			if (pos < json.Length && json[pos] == c)
			{
				pos++;
				return true;
			}
			return false;
		}

		private void Expect(char c)
		{
			if (!Next(c))
			{
				throw Error("Expected '" + c + "'");
			}
		}

		private void SkipSpace()
		{
			while (pos < json.Length && char.IsWhiteSpace(json[pos]))
			{
				pos++;
			}
		}

		private JsonException Error(string message)
		{
			return new JsonException(message + " at position " + pos);
		}
	}
}
