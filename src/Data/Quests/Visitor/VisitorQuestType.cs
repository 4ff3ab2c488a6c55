namespace Data.Quests.Visitor
{
    public enum VisitorQuestType
    {
        // Ring / fitness elevator / trainspotting exercise quest
        Exercise,

        // Discover / Hungry runners ressource quest
        Stats,
        /// <summary>
        /// None is last, not zero, so default(VisitorQuestType) is Exercise.
        /// </summary>
        None,
    }
}
