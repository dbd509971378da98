/*
 * Builds compact JSON in one StringBuilder as the caller walks a value in document order, as
 * JsonData.ToJson does. Apart from the text, the only state is needComma, which tells whether the
 * next value or bracket follows a sibling and so needs a comma first. Property names and opening
 * brackets clear it; values and closing brackets set it.
 */
using System;
using System.Globalization;
using System.Text;

namespace LitJson
{
	// Writes compact JSON text; ToString() gives what was written.
	public class JsonWriter
	{
		private StringBuilder text = new StringBuilder();
		private bool needComma;

		public void WriteObjectStart()
		{
			Begin('{');
		}

		public void WriteObjectEnd()
		{
			End('}');
		}

		public void WriteArrayStart()
		{
			Begin('[');
		}

		public void WriteArrayEnd()
		{
			End(']');
		}

		public void WritePropertyName(string name)
		{
			// The name goes through Write so it gets its comma; clearing needComma afterwards puts
			// the value straight after the colon, giving {"a":1,"b":2}.
			Write(name);
			text.Append(':');
			needComma = false;
		}

		// null, a string or char, a boolean or a number.
		public void Write(object value)
		{
			if (needComma)
			{
				text.Append(',');
			}
			needComma = true;
			if (value == null)
			{
				text.Append("null");
			}
			else if (value is string || value is char)
			{
				WriteString(value.ToString());
			}
			else if (value is bool)
			{
				text.Append((bool)value ? "true" : "false");
			}
			else if (value is double || value is float)
			{
				// "R" keeps enough digits for the same double to be read back, and the invariant
				// culture makes the decimal point a dot.
				text.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else
			{
				text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		public override string ToString()
		{
			return text.ToString();
		}

		private void Begin(char bracket)
		{
			if (needComma)
			{
				text.Append(',');
			}
			text.Append(bracket);
			needComma = false;
		}

		private void End(char bracket)
		{
			text.Append(bracket);
			needComma = true;
		}

		private void WriteString(string s)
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
	}
}
