using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace RENNOTIA.Json
{
	public class VectorConverter : JsonConverter
	{
		/// <summary>
		/// Writes a flat array of components, e.g. Vector3(1, 2, 3) becomes [1,2,3]. Any other type
		/// writes an empty array.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			var type = value.GetType();

			writer.WriteStartArray();
			if (type == typeof(Vector2))
			{
				var vector2 = (Vector2)value;
				writer.WriteValue(vector2.x);
				writer.WriteValue(vector2.y);
			}
			else if (type == typeof(Vector3))
			{
				var vector3 = (Vector3)value;
				writer.WriteValue(vector3.x);
				writer.WriteValue(vector3.y);
				writer.WriteValue(vector3.z);
			}
			else if (type == typeof(Vector4))
			{
				var vector4 = (Vector4)value;
				writer.WriteValue(vector4.x);
				writer.WriteValue(vector4.y);
				writer.WriteValue(vector4.z);
				writer.WriteValue(vector4.w);
			}
			else if (type == typeof(Quaternion))
			{
				var quaternion = (Quaternion)value;
				writer.WriteValue(quaternion.x);
				writer.WriteValue(quaternion.y);
				writer.WriteValue(quaternion.z);
				writer.WriteValue(quaternion.w);
			}
			writer.WriteEndArray();
		}

		
		/// <summary>
		/// The reader starts on the array start. Each Read moves one token. The count read depends
		/// on objectType, and the last Read lands on the array end.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			// jump ahead a level (next element in array)
			reader.Read();
			// Invariant culture so string values parse with '.' as the decimal separator.
			var v1 = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
			// jump to next element
			reader.Read();
			var v2 = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);

			// test to check type, so I can return appropriate type at end of method.
			if ( objectType == typeof ( Vector2 ))
			{
				// jump to outside of array (end of vector2)
				reader.Read();

				return new Vector2(v1, v2);
			}			

			// jump ahead one element
			reader.Read();
			var v3 = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);

			// test to check type, so I can return appropriate type at end of method.
			if (objectType == typeof (Vector3))
			{
				// jump to outside of array (end of vector3)
				reader.Read();

				return new Vector3(v1, v2, v3);
			}

			// jump to next element
			reader.Read();
			var v4 = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);

			// jump to outside of array (end of vector4/quaternion)
			reader.Read();
			
		    if (objectType == typeof(Vector4))
            {
                return new Vector4(v1, v2, v3, v4);
            }

            if (objectType == typeof(Quaternion))
            {
                return new Quaternion(v1, v2, v3, v4);
            }

		    // Reached only for types CanConvert rejects.
		    return null;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof ( Vector2 ) ||
				   objectType == typeof ( Vector3 ) ||
				   objectType == typeof ( Vector4 ) ||
				   objectType == typeof ( Quaternion );
		}
	}
}
