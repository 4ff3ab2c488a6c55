using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset referenced by GUICollections; the first commit reads none of its contents.
    /// </summary>
    public class RankAchievementIconList : ScriptableObject
    {
    }
}
