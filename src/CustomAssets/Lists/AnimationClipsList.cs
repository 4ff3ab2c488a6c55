/*
 * Asset holding an ordered AnimationClip array, made from the asset create menu.
 */
using UnityEngine;

namespace CustomAssets.Lists
{
    [CreateAssetMenu(menuName = "Kingdom/Lists/List of: AnimationClip")]
    public class    AnimationClipsList : ScriptableObject
    {
        [InspectorHelpers.ReorderableList]
        public AnimationClip[]  array;
    }
}
