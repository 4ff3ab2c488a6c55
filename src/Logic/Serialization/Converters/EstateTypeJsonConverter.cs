using Data.Estate;
using Newtonsoft.Json;
using System;


namespace Logic.Serialization.Converters
{
	/// <summary>
	/// Converter for removing EstateType from save data.
	/// 
	/// Serialized EstateType can be reduced to 4 bytes (EstateType.Id) at most by implementing this converter.
	/// 
	/// It's strongly advised that this converter and <see cref="ExerciseJsonConverter"/> are used together to reduce save file size.
	/// </summary>
	public class EstateTypeJsonConverter : JsonConverter
	{
		public EstateTypeJsonConverter() : base() { }

		//JsonConverter
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			EstateType estateType = value as EstateType;
			if (estateType != null)
			{

				// Only the id is written; reading needs the provider to map it back to the shared
				// EstateType instance.
				writer.WriteValue(estateType.id);
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Integer)
			{
				int intVal = Convert.ToInt32(reader.Value);
				if ((serializer.Context.Context != null) && (serializer.Context.Context is ISaveGameConverterProvider))
				{
					var provider = serializer.Context.Context as ISaveGameConverterProvider;
					EstateType estateType = provider.estateTypeProvider.GetEstateType(intVal);
					if (estateType != null)
						return estateType;
				}

				// An unknown id or missing provider leaves existingValue in place; the reader stays on
				// the id, as a converter must end on the last token of its value.
			}

			return existingValue;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(EstateType);
		}
	}
}
