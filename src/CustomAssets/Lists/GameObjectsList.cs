using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset holding an ordered list of game objects (prefabs).
    /// </summary>
    public class GameObjectsList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public GameObject[] array;
    }
}
