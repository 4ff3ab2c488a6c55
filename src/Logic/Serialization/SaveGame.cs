using System;
using System.IO;
using System.Runtime.Serialization;
using Logic.Core;
using Logic.Serialization.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Logic.Serialization
{
    /// <summary>
    /// Writes and reads the persistent components as one JSON object: a SaveGameDataHeader under
    /// "SaveGameDataHeader", then one entry per IPersistent (per position of an IPersistentMulti)
    /// under its propertyName. Estate types and exercises are written as ids, enums as names
    /// (old names through [EnumAlias]), and objects whose class differs from the declared one,
    /// such as the PersonData kinds in a list, carry their class name so they come back as it.
    /// The converters reach this object through the serializer's context.
    /// </summary>
    public class SaveGame : ISaveGameConverterProvider
    {
        public enum LoadResult
        {
            Success,
            Failed,
            Skipped
        }

        public const int serializationVersion = 1;
        public const string headerPropertyName = "SaveGameDataHeader";

        private readonly string path;
        private readonly IPersistent[] persistents;
        private readonly IGameCore core;
        private readonly JsonConverter enumConverter = new StringEnumConverter();
        private readonly JsonSerializer serializer;

        public SaveGame(string path, IPersistent[] persistents, IGameCore core)
        {
            this.path = path;
            this.persistents = persistents ?? new IPersistent[0];
            this.core = core;

            var settings = new JsonSerializerSettings();
#pragma warning disable SYSLIB0050 // Json.NET hands its context to the converters as a StreamingContext
            settings.Context = new StreamingContext(StreamingContextStates.All, this);
#pragma warning restore SYSLIB0050
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.DateParseHandling = DateParseHandling.None;
            settings.Converters.Add(new EstateTypeJsonConverter());
            settings.Converters.Add(new ExerciseJsonConverter());
            settings.Converters.Add(new EnumAliasConverter());
            settings.Converters.Add(new PersistentProxyConverter());
            settings.Converters.Add(enumConverter);
            serializer = JsonSerializer.Create(settings);
        }

        public IEstateTypeProvider estateTypeProvider { get { return core.estateTypeProvider; } }
        public IExerciseProvider exerciseProvider { get { return core.exerciseProvider; } }
        public JsonConverter defaultEnumConverter { get { return enumConverter; } }

        /// <summary>
        /// Reads the save file, or with fromResource the resource at sourcePath (both default to
        /// this save's path and FileSystem.ResourcePaths.demoLevelResource when sourcePath is null).
        /// When there is nothing to read, skipIfMissing gives a fresh start: InitDefaultData and
        /// OnLoadSkipped on every component, and Skipped. Otherwise every component gets OnPreLoad,
        /// Deserialize with its entry (InitDefaultData when the save has none), OnLoaded(success)
        /// and, after a successful load, OnPostLoad with the time passed since the save.
        /// </summary>
        public LoadResult Load(bool fromResource, bool skipIfMissing, string sourcePath)
        {
            string text = fromResource ? ReadResource(sourcePath ?? FileSystem.ResourcePaths.demoLevelResource) : ReadFile(sourcePath ?? path);
            if (text == null)
            {
                if (!skipIfMissing)
                {
                    Debug.LogErrorFormat("SaveGame: nothing to load from {0}", sourcePath ?? (fromResource ? FileSystem.ResourcePaths.demoLevelResource : path));
                    return LoadResult.Failed;
                }

                foreach (IPersistent persistent in persistents)
                    persistent.InitDefaultData();
                foreach (IPersistent persistent in persistents)
                    persistent.OnLoadSkipped();
                return LoadResult.Skipped;
            }

            foreach (IPersistent persistent in persistents)
                persistent.OnPreLoad();

            bool success = true;
            TimeSpan timePassedSinceSave = TimeSpan.Zero;
            try
            {
                JObject root;
                using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                    root = JObject.Load(reader);

                var header = root[headerPropertyName].ToObject<SaveGameDataHeader>(serializer);
                timePassedSinceSave = DateTime.UtcNow - header.saveDate;

                foreach (IPersistent persistent in PersistentMultiIterator.Iterator(persistents))
                {
                    JToken entry = root[persistent.propertyName];
                    if (entry == null)
                    {
                        persistent.InitDefaultData();
                    }
                    else if (!persistent.Deserialize(entry.ToObject(persistent.propertyType, serializer)))
                    {
                        Debug.LogErrorFormat("SaveGame: the entry \"{0}\" was refused", persistent.propertyName);
                        success = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                success = false;
            }

            foreach (IPersistent persistent in persistents)
                persistent.OnLoaded(success);

            if (!success)
                return LoadResult.Failed;

            foreach (IPersistent persistent in persistents)
                persistent.OnPostLoad(timePassedSinceSave);
            return LoadResult.Success;
        }

        /// <summary>
        /// Writes every component to the save file, with the current date and version in the
        /// header; false (and the error logged) when it could not be written.
        /// </summary>
        public bool Save()
        {
            try
            {
                var root = new JObject();
                root[headerPropertyName] = ToToken(new SaveGameDataHeader(DateTime.UtcNow, serializationVersion), typeof(SaveGameDataHeader));
                foreach (IPersistent persistent in PersistentMultiIterator.Iterator(persistents))
                    root[persistent.propertyName] = ToToken(persistent.Serialize(), persistent.propertyType);

                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.WriteAllText(path, root.ToString(Formatting.None));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        private JToken ToToken(object value, Type declaredType)
        {
            using (var writer = new JTokenWriter())
            {
                serializer.Serialize(writer, value, declaredType);
                return writer.Token;
            }
        }

        private static string ReadFile(string filePath)
        {
            return File.Exists(filePath) ? File.ReadAllText(filePath) : null;
        }

        private static string ReadResource(string resourcePath)
        {
            var asset = Resources.Load<TextAsset>(resourcePath);
            return asset != null ? asset.text : null;
        }
    }
}
