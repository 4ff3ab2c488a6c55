// Stands in for the Unity engine: per-renderer material overrides, kept by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds textures by name only; Unity's block also keeps floats, colors.
    /// </summary>
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void Clear()
        {
            textures.Clear();
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.textures.Clear();
            foreach (KeyValuePair<string, Texture> pair in textures)
                other.textures[pair.Key] = pair.Value;
        }
    }
}
