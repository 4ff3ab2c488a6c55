/*
 * Loads the game's static tables the first time instance is read and keeps them for later calls.
 * Parse reads the exercises table on its own first. It then adds a converter that turns every
 * later Exercise value into a reference to an entry of that table, and fills the remaining fields
 * in place with Populate. The expand lookup is built last from the private expandLevels list,
 * because the JSON key "expand" maps to that list and the serializer ignores the dictionary
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Assistants;
using Data.Estate;
using Data.Person;
using Data.PlayerProfile;
using Data.Room;
using Data.Sport;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// The game's data tables, loaded once from the JSON text resource at resourcePath. Enums are
    /// written by name; estate types list their exercises by exercise id.
    /// </summary>
    public class DataTables
    {
        public static readonly string resourcePath = "Data/DataTables";

        private static DataTables loadedInstance;

        public static DataTables instance
        {
            // The first read calls Load and caches the result; if Load throws, nothing is cached
            // and the next read tries again.
            get { return loadedInstance ?? (loadedInstance = Load()); }
        }

        /// <summary>
        /// Keyed by exercise id and filled before every other table; ExerciseIdConverter holds this
        /// same dictionary, so ids elsewhere resolve to these instances.
        /// </summary>
        public Dictionary<int, Exercise> exercises = new Dictionary<int, Exercise>();
        public Dictionary<int, EstateType> estateTypes = new Dictionary<int, EstateType>();
        public SportExercise[] sportExercises = new SportExercise[0];
        public SportEquipmentInfo[] sportEquipment = new SportEquipmentInfo[0];
        public BalanceData.Balance balanceData = new BalanceData.Balance();

        public Dictionary<int, PersonName> personFirstNamesMale = new Dictionary<int, PersonName>();
        public Dictionary<int, PersonName> personFirstNamesFemale = new Dictionary<int, PersonName>();
        public Dictionary<int, PersonName> personLastNamesMale = new Dictionary<int, PersonName>();
        public Dictionary<int, PersonName> personLastNamesFemale = new Dictionary<int, PersonName>();
        public Costume[] costumes = new Costume[0];
        public SportCostume[] sportCostumes = new SportCostume[0];
        public PersonPhrase[] personsPhrases = new PersonPhrase[0];

        [JsonIgnore]
        public Dictionary<RoomExpandInfo.Key, RoomExpandInfo> expand = new Dictionary<RoomExpandInfo.Key, RoomExpandInfo>();
        public StyleCapacity[] styleCapacity = new StyleCapacity[0];
        public CapacityLevels[] capacityLevels = new CapacityLevels[0];

        public AssistantHireInfo[] assistentHireInfos = new AssistantHireInfo[0];
        public AssistantSkillInfo[] assistentSkillInfos = new AssistantSkillInfo[0];
        public AssistantLevelUpData[] assistantLevelUpDatas = new AssistantLevelUpData[0];

        public ResourceInfo[] resourcesInfo = new ResourceInfo[0];

        // The file lists the expand levels; expand is keyed by level and room name from them.
        [JsonProperty("expand")]
        private RoomExpandInfo[] expandLevels = new RoomExpandInfo[0];

        private static DataTables Load()
        {
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            // Resources.Load gives null when no text asset exists at the path, so a missing file
            // fails here rather than in parsing.
            if (asset == null)
            {
                throw new InvalidOperationException("Data tables resource not found: " + resourcePath);
            }
            return Parse(asset.text);
        }

        private static DataTables Parse(string json)
        {
            var settings = new JsonSerializerSettings();
            // Enums are read and written by name, so a gender appears as "Female" rather than 1.
            settings.Converters.Add(new StringEnumConverter());
            JObject root = JObject.Parse(json);

            // Exercises first, so that the other tables can refer to them by id.
            var tables = new DataTables();
            // Removing exercises from the root stops Populate from reading the full exercise
            // objects again through ExerciseIdConverter, which expects an id there. If the key is
            // absent, the table stays empty and any later exercise id throws.
            JToken exercisesToken = root["exercises"];
            if (exercisesToken != null)
            {
                tables.exercises = exercisesToken.ToObject<Dictionary<int, Exercise>>(JsonSerializer.Create(settings));
                root.Remove("exercises");
            }

            // Added only now, so the exercises table above was read as whole objects rather than
            // as ids.
            settings.Converters.Add(new ExerciseIdConverter(tables.exercises));
            JsonSerializer.Create(settings).Populate(root.CreateReader(), tables);

            // A (level, room) pair listed twice makes ToDictionary throw, so each pair must appear
            // once.
            tables.expand = tables.expandLevels.ToDictionary(i => RoomExpandInfo.CreateKey(i.expandLevel, i.roomName));
            return tables;
        }

        /// <summary>
        /// Reads an exercise id as the exercise of the exercises table, and writes the id.
        /// </summary>
        private class ExerciseIdConverter : JsonConverter
        {
            private readonly Dictionary<int, Exercise> exercises;

            public ExerciseIdConverter(Dictionary<int, Exercise> exercises)
            {
                this.exercises = exercises;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Exercise);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                // Convert.ToInt32 accepts an integer token or a numeric string, so 12 and "12"
                // both resolve to exercise 12.
                int id = Convert.ToInt32(reader.Value);
                Exercise exercise;
                if (!exercises.TryGetValue(id, out exercise))
                {
                    // An id missing from the table fails the whole parse, and the message gives
                    // the JSON path of the bad value.
                    throw new JsonSerializationException("Unknown exercise id " + id + " at " + reader.Path);
                }
                return exercise;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writes the id alone, so a written Exercise reads back through ReadJson as the
                // same table entry.
                writer.WriteValue(((Exercise)value).id);
            }
        }
    }
}
