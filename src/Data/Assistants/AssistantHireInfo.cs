using Data.Person;

namespace Data.Assistants
{
    /// <summary>
    /// An assistant the player can hire: price, name, skills and looks.
    /// </summary>
    public class AssistantHireInfo
    {
        // The name of the preview assistant shown while hiring; such persons are not kept.
        public static readonly string TMP_Assistant_Name = "TMP_Assistant";

        public Cost hireCost;
        public string locName;
        public AssistantSkillType[] mySkillTypes = new AssistantSkillType[0];
        public PersonAppearance.Gender gender;
        public PersonAppearance.Race race;
        public int bodyPartHeadId;
        public int bodyPartTorsoId;
        public int bodyPartLegsId;
        public int costumeTorsoId;
        public int costumeLegsId;
    }
}
