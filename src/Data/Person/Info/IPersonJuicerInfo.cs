/*
 * Read-only person info that additionally exposes the person's juice quest data.
 */
using Data.Quests.Juicer;

namespace Data.Person.Info
{
    public interface IPersonJuicerInfo : IPersonInfo
    {
        JuiceQuestData juiceQuestData { get; }
    }
}
