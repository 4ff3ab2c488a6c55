using Logic.Quests.Visitor;

namespace Presentation.Providers
{
    public interface IQuestsInteractionProvider
    {
        /// <summary>
        /// The quest of the visitor with this id, or null when it has none.
        /// </summary>
        VisitorQuestLogic GetVisitorQuest(int personId);
    }
}
