using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset holding an ordered list of sprites (icons indexed by their position).
    /// </summary>
    public class SpritesList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public Sprite[] array;
    }
}
