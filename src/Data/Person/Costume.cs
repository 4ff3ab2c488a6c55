namespace Data.Person
{
    /// <summary>
    /// A costume part that fits the given view type, gender and race: a head mesh (meshId) or a
    /// torso or legs texture (textureId).
    /// </summary>
    public class Costume
    {
        public bool anyViewType;
        public PersonAppearance.ViewType viewType;
        public PersonAppearance.Gender gender;
        public bool anyRace;
        public PersonAppearance.Race race;
        public PersonAppearance.BodyPart.PartType partType;
        public int meshId;
        public int textureId;
    }
}
