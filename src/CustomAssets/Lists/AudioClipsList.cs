/*
 * Asset holding an ordered AudioClip array, made from the asset create menu.
 */
using UnityEngine;

namespace CustomAssets.Lists
{
    [CreateAssetMenu(menuName = "Kingdom/Lists/List of: AudioClip")]
    public class    AudioClipsList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public AudioClip[]  array;
    }
}
