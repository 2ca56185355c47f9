using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace RENNOTIA.Json
{
	/// <summary>
	/// Reads and writes the game's JSON through Newtonsoft.Json. Unity vectors and quaternions are
	/// written as arrays (<see cref="VectorConverter"/>) and ScriptableObjects are made through
	/// CreateInstance (<see cref="UnityContractResolver"/>). An object whose type differs from
	/// the declared one, as in the save arrays of abstract types, carries its type name. A member
	/// equal to its DefaultValue is left out, and a member missing from the text gets it back.
	/// </summary>
	public class JsonSerializer
	{
		private readonly Newtonsoft.Json.JsonSerializer _serializer;

		/// <param name="converters">Converters added after the VectorConverter, or null.</param>
		/// <param name="indented">True writes one member a line.</param>
		public JsonSerializer(IEnumerable<JsonConverter> converters, bool indented)
		{
			var settings = new JsonSerializerSettings
			{
				ContractResolver = UnityContractResolver.Instance,
				TypeNameHandling = TypeNameHandling.Auto,
				DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
				Formatting = indented ? Formatting.Indented : Formatting.None
			};
			settings.Converters.Add(new VectorConverter());
			if (converters != null)
			{
				foreach (JsonConverter converter in converters)
				{
					settings.Converters.Add(converter);
				}
			}
			_serializer = Newtonsoft.Json.JsonSerializer.Create(settings);
		}

		/// <summary>
		/// Writes value to the stream as UTF-8 JSON. With leaveOpen false the stream is closed
		/// afterwards; with true it stays open for the caller.
		/// </summary>
		public void SerializeObjectStream(Stream stream, object value, bool leaveOpen)
		{
			using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, leaveOpen))
			{
				_serializer.Serialize(writer, value);
			}
		}

		/// <summary>
		/// Reads one T from the JSON in the stream. The stream is left open.
		/// </summary>
		public T DeserializeObjectStream<T>(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
			using (var jsonReader = new JsonTextReader(reader))
			{
				return _serializer.Deserialize<T>(jsonReader);
			}
		}

		public T DeserializeObject<T>(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)))
			{
				return _serializer.Deserialize<T>(reader);
			}
		}
	}
}
