namespace Logic.Quests.Tutorial
{
    /// <summary>
    /// The tutorial runs from a fresh start until the first visitor quest is claimed.
    /// </summary>
    public class TutorialLogic
    {
        private readonly QuestsPersistentData data;

        public TutorialLogic(QuestsPersistentData data)
        {
            this.data = data;
        }

        public bool isRunning => data.tutorialRunning;

        public void Finish()
        {
            data.tutorialRunning = false;
        }
    }
}
