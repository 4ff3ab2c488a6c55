using System;
using UnityEngine;

namespace View.Actors.Setup
{
    /// <summary>
    /// How one kind of character is built: prefab, body part variations, materials and the
    /// animation categories of its controller.
    /// </summary>
    [Serializable]
    public class CharacterSetupData
    {
        [Serializable]
        public class AnimationsSetupData
        {
            public enum Mode
            {
                IgnoreCategory,
                OverrideAnimationClip,
                SetSelectorParameterIndex
            }

            public string name;
            public Mode mode;
            /// <summary>Name of the controller clip that OverrideAnimationClip replaces.</summary>
            public string overrideClipName = string.Empty;
            public int categoryParameterValue;
            public CustomAssets.Lists.AnimationClipsList overrideAnimations;
        }

        /// <summary>
        /// One entry per PartType, in PartType order.
        /// </summary>
        [Serializable]
        public class BodyPart
        {
            /// <summary>One mesh list per variation (mood for the head, body type otherwise).</summary>
            public CustomAssets.Lists.GameObjectsList[] appearanceSets;
            public View.PrefabResources.TexturesList texturesList;
            /// <summary>Indexed by race.</summary>
            public Material[] baseMaterials;
            public string clothMaterialParameterName = "_MainTex";
        }

        public CharacterTypeKey characterTypeKey;
        public GameObject characterPrefab;

        public string animationCategoryParameter = string.Empty;
        public string animationSelectorParameter = string.Empty;
        public AnimationsSetupData[] animationsSetup;

        public BodyPart[] bodyParts;

        public float exerciseApproachTransitionTime;

        /// <summary>NavMesh area indices walked normally, and when moving between rooms.</summary>
        public int[] normalWalkNavigationAreas;
        public int[] transferNavigationAreas;
    }
}
