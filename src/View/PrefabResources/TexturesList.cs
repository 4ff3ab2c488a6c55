using UnityEngine;

namespace View.PrefabResources
{
    /// <summary>
    /// Editor asset holding an ordered list of textures (the clothes of a body part).
    /// </summary>
    public class TexturesList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public Texture2D[] array;
    }
}
