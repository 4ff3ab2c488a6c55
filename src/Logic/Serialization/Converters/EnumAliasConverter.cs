/*
 * Reads enum values saved under old names by matching the string against EnumAlias attributes on
 * the enum's fields, and hands anything else to the default enum converter. Both reading and
 * writing need the serializer's context object to be an ISaveGameConverterProvider, which supplies
 * that default converter. Writing always goes through it, so new saves carry current names.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;
using UnityEngine;


namespace Logic.Serialization.Converters
{
	/// <summary>
	/// If you ever change an enumeration and your old saves need to translate the old enum entries,
	/// you would use this json converter with the [EnumAlias] attribute to get the old enumeration entries to the new ones.</summary>
	/// <example>
	///   SerializationConfig config = ...;
	///   config.converters.Add(new EnumAliasConverter());
	///   
	///   public enum State
	///   {
	///     [EnumAlias("OldState")]
	///     NewState,
	///     Etc
	///   }
	/// </example>
	public class EnumAliasConverter : JsonConverter
	{
		public EnumAliasConverter() : base() { }

		//JsonConverter
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Without the provider context, an error is logged and nothing is written.
			if (!CheckContext(serializer))
				return;
			if (value.GetType().IsEnum)
			{
				var provider = serializer.Context.Context as ISaveGameConverterProvider;
				provider.defaultEnumConverter.WriteJson(writer, value, serializer);
			}
			else
			{
				Debug.LogErrorFormat("Passed value is not an enum type: {0}", value.GetType());
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (!CheckContext(serializer))
				return existingValue;

			if (reader.TokenType == JsonToken.String && objectType.IsEnum)
			{
				FieldInfo[] fields = objectType.GetFields();
				foreach (FieldInfo field in fields)
				{
					EnumAliasAttribute attrib = (EnumAliasAttribute)Attribute.GetCustomAttribute(field, typeof(EnumAliasAttribute), true);
					if (attrib != null)
					{
						if (attrib.Alias != null && attrib.Alias != String.Empty)
						{
							// The match against the alias is exact and case-sensitive. The first
							// aliased field that matches wins and is parsed by its field name.
							if ((string)reader.Value == attrib.Alias)
							{
								return Enum.Parse(objectType, field.Name, false);
							}
						}
					}
				}

				// Strings that match no alias, including current member names, go to the default
				// converter.
				var provider = serializer.Context.Context as ISaveGameConverterProvider;
				return provider.defaultEnumConverter.ReadJson(reader, objectType, existingValue, serializer);
			}

			// Non-string tokens, such as integer enum values, leave existingValue unchanged.
			return existingValue;
		}

		public override bool CanConvert(System.Type objectType)
		{
			// Claims only enums with at least one non-empty alias, so other enums keep the
			// serializer's normal handling.
			if (objectType.IsEnum)
			{
				FieldInfo[] fields = objectType.GetFields();
				foreach (FieldInfo field in fields)
				{
					var attrib = (EnumAliasAttribute)Attribute.GetCustomAttribute(field, typeof(EnumAliasAttribute), true);
					if (attrib != null)
					{
						if (attrib.Alias != null && attrib.Alias != String.Empty)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		bool CheckContext(JsonSerializer serializer)
		{
			// Logs an error and returns false when the context is missing or of another type;
			// callers then skip conversion.
			if ((serializer.Context.Context != null)&&(serializer.Context.Context is ISaveGameConverterProvider))
			{
				return true;
			}
			else
			{
				Debug.LogError("JsonSerializer context object is not an ISaveGameConverterProvider.");
				return false;
			}
		}
	}
}
