using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// The game's texts by key, read once from the "Texts" resource (a JSON object of key to
    /// text). A text may hold {0}-style places for the arguments; an unknown key is returned as
    /// it is.
    /// </summary>
    public static class Loc
    {
        public const string textsResourcePath = "Texts";

        private static Dictionary<string, string> texts;

        public static string Get(string key, params object[] args)
        {
            if (texts == null)
                texts = Load();

            string text;
            if (key == null || !texts.TryGetValue(key, out text))
            {
                Debug.LogWarningFormat("Loc: no text for key \"{0}\"", key);
                return key;
            }

            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }

        private static Dictionary<string, string> Load()
        {
            var asset = Resources.Load<TextAsset>(textsResourcePath);
            if (asset == null)
            {
                Debug.LogErrorFormat("Loc: no texts resource \"{0}\"", textsResourcePath);
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        }
    }
}
