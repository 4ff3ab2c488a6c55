using UnityEngine;

namespace View.UI.OverheadUI.Data
{
    /// <summary>
    /// What a character's overhead icon shows: a state picture, or for a desire the wanted
    /// exercise with its tier.
    /// </summary>
    public struct OverheadUIDataCharacter
    {
        /// <summary>Each state is drawn with the GUI state sprite of the same index.</summary>
        public enum State
        {
            Idle = 0,
            Desire,
            QuestComplete,
            TrainerLevelup,
            TrainerWorkMax
        }

        public State state;
        public int actionIcon;
        public int level;

        public void ApplyData(SingleActionIcon target)
        {
            var gui = global::Core.Assets.SingletonResource<GUICollections>.instance;
            if (state == State.Desire)
            {
                Sprite[] exercises = gui.exerciseSpritesList.array;
                target.icon = (actionIcon >= 0 && actionIcon < exercises.Length) ? exercises[actionIcon] : null;
                target.level = level;
            }
            else
            {
                Sprite[] states = gui.stateSpritesList.array;
                target.icon = ((int)state < states.Length) ? states[(int)state] : null;
                target.level = -1;
            }
        }
    }
}
