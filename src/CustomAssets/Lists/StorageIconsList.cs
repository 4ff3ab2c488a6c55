using System;
using UnityEngine;

namespace CustomAssets.Lists
{
    /// <summary>
    /// Editor asset holding one icon per storage resource, indexed by the integer value of
    /// Data.PlayerProfile.ResourceType.
    /// </summary>
    public class StorageIconsList : ScriptableObject
    {
        [Serializable]
        public struct Item
        {
            public Sprite sprite;
        }

        [InspectorHelpers.ReorderableList(LabelsEnumType = typeof(Data.PlayerProfile.ResourceType))]
        public Item[] items;

        /// <summary>The icon of a resource, or null when the list holds none for it.</summary>
        public Sprite GetSprite(Data.PlayerProfile.ResourceType resource)
        {
            int idx = (int)resource;
            return idx >= 0 && idx < items.Length ? items[idx].sprite : null;
        }
    }
}
