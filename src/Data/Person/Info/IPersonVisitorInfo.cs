/*
 * Read-only person info that additionally exposes the visitor's quest data.
 */
using Data.Quests.Visitor;

namespace Data.Person.Info
{
    public interface IPersonVisitorInfo : IPersonInfo
    {
        VisitorQuestData visitorQuestData { get; }
    }
}
