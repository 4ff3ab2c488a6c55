using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset holding an ordered list of game objects (prefabs).
    /// </summary>
    [CreateAssetMenu(menuName = "Kingdom/Lists/List of: GameObject")]
    public class GameObjectsList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public GameObject[] array;
    }
}
