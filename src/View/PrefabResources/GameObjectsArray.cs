using UnityEngine;

namespace View.PrefabResources
{
    /// <summary>
    /// An ordered set of scene objects kept on one object (the planks of a quest board, for
    /// example).
    /// </summary>
    public class GameObjectsArray : MonoBehaviour
    {
        public GameObject[] array;
    }
}
