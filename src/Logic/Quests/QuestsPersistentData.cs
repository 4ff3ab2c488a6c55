/*
 * Holds the quest state that LogicQuests saves. The lists start empty and the daily bonus state is
 * created, so a fresh object needs no null checks; tutorialRunning starts false.
 */
using System.Collections.Generic;
using Logic.Quests.DailyBonus;
using Logic.Quests.Juicer;
using Logic.Quests.Visitor;

namespace Logic.Quests
{
    /// <summary>
    /// The saved entry of LogicQuests.
    /// </summary>
    public class QuestsPersistentData
    {
        public List<VisitorQuestLogic.State> visitorQuests = new List<VisitorQuestLogic.State>();
        public List<JuiceQuestLogic.State> juiceQuests = new List<JuiceQuestLogic.State>();
        public DailyBonusLogic.State dailyBonus = new DailyBonusLogic.State();
        public bool tutorialRunning;
    }
}
