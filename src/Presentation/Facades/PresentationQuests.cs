using BridgeBinder;
using Logic.Quests.Facade;
using Logic.Quests.Visitor;
using Presentation.Base;
using Presentation.Providers;
using UnityEngine;

namespace Presentation.Facades
{
    /// <summary>
    /// Gives the views the visitors' quests through the bound quest logic.
    /// </summary>
    [DisallowMultipleComponent]
    [BindBridgeInterface(typeof(LogicQuests))]
    public class PresentationQuests : BasePresentationFacade<LogicQuests>, IQuestsInteractionProvider
    {
        [BindBridgeSubscribe]
        private void Subscribe(LogicQuests logicQuests)
        {
            logic = logicQuests;
        }

        /// <summary>
        /// A juice dropped on the HUD's order serves the selected juicer.
        /// </summary>
        private void Start()
        {
            gui.hud.juiceDrop.OnDropCallback = () => logic.gameCore.juiceBar.ServeOrder(characterInteractionProvider.selectedCharacterId);
        }

        [BindBridgeUnsubscribe]
        private void Unsubscribe(LogicQuests logicQuests)
        {
            logic = null;
        }

        public VisitorQuestLogic GetVisitorQuest(int personId)
        {
            return logic.visitorQuests.GetVisitorQuest(personId);
        }
    }
}
