using UnityEngine;

namespace View.Actors.Setup
{
    /// <summary>
    /// What the presenter prepares once from a CharacterSetupData: hashed animator parameters,
    /// clips per category, body part meshes and textures, and navigation masks.
    /// </summary>
    public class RuntimeCharacterSetupData
    {
        public struct RuntimeBodyPartData
        {
            /// <summary>[variation][mesh index]</summary>
            public GameObject[][] partSets;
            public Texture2D[] partTextures;
        }

        public int animationCategoryParameterHash;
        public int animationSelectorParameterHash;
        public AnimationClip[][] animations;
        public RuntimeBodyPartData[] bodyParts;
        public int normalWalkAreaMask;
        public int transferAreaMask;

        /// <summary>
        /// A bit per area index; no areas gives an empty mask.
        /// </summary>
        public static int GetNavigationAreaMask(int[] areas)
        {
            int mask = 0;
            if (areas != null)
            {
                foreach (var area in areas)
                {
                    if (area >= 0 && area < 32)
                        mask |= 1 << area;
                }
            }
            return mask;
        }
    }
}
