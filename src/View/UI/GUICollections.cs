/*
 * A singleton asset, tied to the resource path "UI/GUICollections", that gathers the sprite, icon
 * and texture lists used by the UI, plus a static lookup from exercise type to an icon index.
 */
using UnityEngine;
using Core.Assets;
using CustomAssets.Lists;

namespace View.UI
{
    [SingletonResource("UI/GUICollections")]
    [CreateAssetMenu(menuName = "Kingdom/View/UI/GUI Collections", fileName = nameof(GUICollections))]
    public class GUICollections : SingletonResource<GUICollections>
    {
        public TextIconsLibrary textIconsLibrary;
        public TextIconsLibrary textIconsSmallLibrary;
        public SpritesList shopBankTextures;
        public SpritesList exerciseSpritesList;
        public SpritesList exerciseLevelSpritesList;
        public SpritesList shopAdsTextures;

        public WallFloorTextures wallFloorTextures;
        public StorageIconsList storageIcons;

        public SpritesList stateSpritesList;
        public SpritesList commonIcons;
        public SportsmenIconsList sportsmenIcons;
        public RankAchievementIconList rankAchievementIconList;

        /// <summary>
        /// Maps each of the four listed exercise types to a fixed index; any other value falls
        /// through the switch and returns 0.
        /// </summary>
        public static int GetIconIdxForExerciseType(Data.ExersiseType type)
        {
            switch (type)
            {
                case Data.ExersiseType.Arms:
                    return 13;
                case Data.ExersiseType.Cardio:
                    return 12;
                case Data.ExersiseType.Legs:
                    return 14;
                case Data.ExersiseType.Torso:
                    return 11;
            }
            return 0;
        }
    }
}
