/*
 * Describes how a person looks: gender, race, body type, the setting the person is shown in and
 * visible mood, plus a mesh and clothes index for each body part.
 */
namespace Data.Person
{
    /// <summary>
    /// As a struct, an assignment copies the enum fields, but both copies share the same bodyParts
    /// array.
    /// </summary>
    public struct PersonAppearance
    {
        public enum Gender
        {
            Male,
            Female
        }

        public enum Race
        {
            Light,
            Tan,
            Dark
        }

        public enum BodyType
        {
            Fat,
            Normal,
            Strong
        }

        public enum ViewType
        {
            Gym,
            Street,
            SportClub
        }

        public enum VisibleMood
        {
            Good,
            Neutral,
            Sad
        }

        public struct BodyPart
        {
            /// <summary>
            /// PartType values cast to int give 0 to 2, the same order as the bodyParts indices.
            /// </summary>
            public enum PartType
            {
                Head,
                Torso,
                Legs
            }

            public int meshIdx;
            public int clothesIdx;
        }

        public Gender gender;
        public Race race;
        public BodyType bodyType;
        public ViewType viewType;
        public VisibleMood visibleMood;

        // Index 0 is the head, 1 the torso and 2 the legs.
        public BodyPart[] bodyParts;
    }
}
