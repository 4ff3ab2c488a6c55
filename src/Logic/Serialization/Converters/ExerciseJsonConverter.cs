using Data;
using Newtonsoft.Json;
using System;


namespace Logic.Serialization.Converters
{
    
    /// <summary>
    /// Converter for removing Exercise from save data.
    /// 
    /// Serialized Exercise can be reduced to 2 bytes (Exercise.id) at most by implementing this converter.
    /// 
    /// It's strongly advised that this converter and <see cref="EstateTypeJsonConverter"/> are used together to reduce save file size.
    /// </summary>
    public class ExerciseJsonConverter : JsonConverter
    {
        public ExerciseJsonConverter() : base() { }

        //JsonConverter
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var exercise = value as Exercise;
            if (exercise != null)
            {
                // Only the id is written; the provider restores the shared Exercise instance on
                // read.
                writer.WriteValue(exercise.id);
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
                    Exercise exercise = provider.exerciseProvider.GetExercise(intVal);
                    if (exercise != null)
                        return exercise;
                }

                // An unknown id or missing provider leaves existingValue in place; the reader stays on
                // the id, as a converter must end on the last token of its value.
            }

            return existingValue;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Exercise);
        }
    }
}
