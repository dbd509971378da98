using System;

namespace LitJson
{
	// Thrown when JSON text cannot be read.
	public class JsonException : Exception
	{
		public JsonException(string message) : base(message)
		{
		}
	}
}
