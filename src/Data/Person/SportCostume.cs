namespace Data.Person
{
    /// <summary>
    /// The sport club clothes of a sportsman rank for one gender and body part.
    /// </summary>
    public class SportCostume
    {
        public SportsmanType sportsmanType;
        public PersonAppearance.Gender gender;
        public PersonAppearance.BodyPart.PartType bodyPart;
        public int costumeId;
    }
}
