using Logic.Core;
using Newtonsoft.Json;

namespace Logic.Serialization
{
    /// <summary>
    /// What the save converters reach through the serializer's context.
    /// </summary>
    public interface ISaveGameConverterProvider
    {
        IEstateTypeProvider estateTypeProvider { get; }
        IExerciseProvider exerciseProvider { get; }
        JsonConverter defaultEnumConverter { get; }
    }
}
