/*
 * Pairs an assistant skill type with the size of its effect.
 */
namespace Data.Assistants
{
    public class AssistantSkillInfo
    {
        public AssistantSkillType effectType;
        // Percent.
        public int effectAmount;
    }
}
