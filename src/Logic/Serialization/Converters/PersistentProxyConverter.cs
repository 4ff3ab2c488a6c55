/*
 * Lets a class or struct marked with PersistentProxy be saved as the value of one of its own
 * fields instead of as a full object. Writing looks up the attribute on the runtime type, reads
 * the named field by reflection and serializes just that value. Reading deserializes the JSON into
 * the field's type and stores it in an existing or newly created instance. A missing attribute, an
 * empty field name or a field that cannot be found makes either direction throw
 * InvalidOperationException.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace Logic.Serialization.Converters
{
	/// <summary>
	/// Proxy to serialize the value of a named field in place of the object holding it.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
	public class PersistentProxyAttribute : Attribute
	{
		/// <summary>
		/// Names the field, public or not, whose value is written in place of the whole object.
		/// </summary>
		public string persistentFieldName { get; set; }
		public PersistentProxyAttribute(string persistentFieldName)
			: base()
		{
			this.persistentFieldName = persistentFieldName;
		}
	}

	public class PersistentProxyConverter : JsonConverter
	{
		public PersistentProxyConverter() :
            base()
		{ }

		//JsonConverter
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Uses the runtime type, so a subclass that inherits the attribute is resolved through
			// its own type.
			Type type = value.GetType();
			var attrib = Attribute.GetCustomAttribute(type, typeof(PersistentProxyAttribute), true) as PersistentProxyAttribute;
			if (attrib != null)
			{
				if (attrib.persistentFieldName != null && attrib.persistentFieldName != string.Empty)
				{
                    // Instance fields of any visibility are searched. FlattenHierarchy affects
                    // only static members, so a private field declared on a base class is not
                    // found and leads to the throw below.
                    FieldInfo proxyField = type.GetField(attrib.persistentFieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                    if (proxyField != null)
                    {
                        object proxyData = proxyField.GetValue(value);
                        // A null field is written as null, so the property always has a value.
                        serializer.Serialize(writer, proxyData);
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            string.Format("{0}: Object of type \"{1}\" is missing field named \"{2}\".",
                                this.GetType().Name, type.Name, attrib.persistentFieldName));
                    }
				}
                else
                {
                    throw new InvalidOperationException(
                        string.Format("{0}: Missing [PersistentProxy] attribute or PersistentProxyAttribute.persistentFieldName field is empty string.",
                            this.GetType().Name));
                }
			} 
			else
			{
				throw new InvalidOperationException(
					string.Format("{0}: Missing [PersistentProxy] attribute or PersistentProxyAttribute.persistentFieldName field is empty string.",
						this.GetType().Name));
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
            // Reading uses the declared objectType rather than a runtime type, so the attribute
            // and the field must be reachable from the type being deserialized.
            var attrib = Attribute.GetCustomAttribute(objectType, typeof(PersistentProxyAttribute), true) as PersistentProxyAttribute;
            if (attrib != null)
            {
                if (attrib.persistentFieldName != null && attrib.persistentFieldName != string.Empty)
                {
                    FieldInfo proxyField = objectType.GetField(attrib.persistentFieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                    if (proxyField != null)
                    {
                        // The proxied field must serialize as a JSON object or null; any other
                        // token throws.
                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.Null)
                        {
                            // Deserializes into the field's declared type and consumes the whole
                            // object, leaving the reader on its last token as a converter must.
                            object proxyData = serializer.Deserialize(reader, proxyField.FieldType);
                            
                            // An existing instance is filled in place. Otherwise
                            // Activator.CreateInstance needs a parameterless constructor on
                            // objectType; for a struct, the boxed copy is the one that receives
                            // the field and is returned.
                            object obj = (existingValue == null) ? Activator.CreateInstance(objectType) : existingValue;
                            proxyField.SetValue(obj, proxyData);

                            return obj;
                        }
                        else
                        {
                            throw new InvalidOperationException(
                                string.Format("{0}: Object expected as a value of property named \"{1}\" when reading object of type \"{2}\".",
                                    this.GetType().Name, attrib.persistentFieldName, objectType.Name));
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            string.Format("{0}: Object of type \"{1}\" is missing field named \"{2}\".",
                                this.GetType().Name, objectType.Name, attrib.persistentFieldName));
                    }
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format("{0}: Missing [PersistentProxy] attribute or PersistentProxyAttribute.persistentFieldName field is empty string.",
                            this.GetType().Name));
                }
            }
			
			// Reached when the type lacks the attribute, which CanConvert normally prevents.
			throw new InvalidOperationException(
				string.Format("{0}: Missing [PersistentProxy] attribute or PersistentProxyAttribute.persistentFieldName field is empty string.",
					this.GetType().Name));
		}

		public override bool CanConvert(Type objectType)
		{
			// Any type carrying the attribute is accepted whatever its fields, so a bad field name
			// surfaces only as an exception at read or write time.
			return Attribute.IsDefined(objectType, typeof(PersistentProxyAttribute));
		}
	}
}
