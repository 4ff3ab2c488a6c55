using UnityEngine;

namespace View.UI
{
    /// <summary>
    /// Icons drawn inside texts; the stat icons are indexed by stat index.
    /// </summary>
    public class TextIconsLibrary : ScriptableObject
    {
        public Sprite[] statIcons;

        /// <summary>Null for an index with no icon.</summary>
        public Sprite GetStatIcon(int statIndex)
        {
            if (statIcons == null || statIndex < 0 || statIndex >= statIcons.Length)
                return null;
            return statIcons[statIndex];
        }
    }
}
