using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset referenced by GUICollections; the game reads none of its contents.
    /// </summary>
    public class RankAchievementIconList : ScriptableObject
    {
    }
}
