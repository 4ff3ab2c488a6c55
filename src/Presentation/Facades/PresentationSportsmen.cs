/*
 * Bridge binding gives this component the LogicSportsmen facade on subscribe and takes it away on
 * unsubscribe. GetSportsmenCost passes each cost query straight to that facade.
 */
using BridgeBinder;
using Data;
using Data.Sport;
using Logic.Facades;
using Presentation.Base;
using Presentation.Providers;
using UnityEngine;

namespace Presentation.Facades
{
    /// <summary>
    /// Prices of athletes for the presenters that offer to buy missing ones.
    /// </summary>
    [DisallowMultipleComponent]
    [BindBridgeInterface(typeof(LogicSportsmen))]
    public class PresentationSportsmen : BasePresentationFacade<LogicSportsmen>, ISportsmenInteractionProvider
    {
        [BindBridgeSubscribe]
        private void Subscribe(LogicSportsmen logicSportsmen)
        {
            logic = logicSportsmen;
        }

        [BindBridgeUnsubscribe]
        private void Unsubscribe(LogicSportsmen logicSportsmen)
        {
            // After this, logic is null until Subscribe runs again.
            logic = null;
        }

        public Cost GetSportsmenCost(SportsmanCostUnit[] sportsmen)
        {
            return logic.GetSportsmenCost(sportsmen);
        }
    }
}
