/*
 * Each method forwards to the matching static JsonConvert call; the Type overload swaps the
 * argument order, because JsonConvert takes the text first and the type second.
 */
using System;
using Newtonsoft.Json;

namespace AD.Plugins.Json
{
	/// <summary>
	/// JSON through Newtonsoft.Json with its default settings.
	/// </summary>
	public class JsonConverter : IJsonConverter
	{
		public T DeserializeObject<T>(string inputText)
		{
			return JsonConvert.DeserializeObject<T>(inputText);
		}

		public string SerializeObject(object toSerialise)
		{
			return JsonConvert.SerializeObject(toSerialise);
		}

		public object DeserializeObject(Type type, string inputText)
		{
			return JsonConvert.DeserializeObject(inputText, type);
		}
	}
}
