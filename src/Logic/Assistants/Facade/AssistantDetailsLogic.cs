/*
 * Gives the assistant details presenter its logic calls, each forwarding by assistant id to the
 * game core's assistants object. The only computation here is the price of skipping a workout,
 * summed over the exercises still left.
 */
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using Data;
using Data.Person;
using Logic.FacadesBase;
using Presentation.Facades;
using UnityEngine;

namespace Logic.Assistants.Facade
{
    /// <summary>
    /// The details window's logic: forwards to the assistant actions LogicAssistants holds.
    /// </summary>
    [BindBridgeInterface(typeof(AssistantDetailsPresenter))]
    [DisallowMultipleComponent]
    public class AssistantDetailsLogic : BaseLogicFacade
    {
        /// <summary>
        /// Read through gameCore on every call, so the facade keeps no assistants reference of its
        /// own.
        /// </summary>
        private LogicAssistants assistants => gameCore.assistants;

        public bool TryStartWork(int assistantId, int clientsCount) => assistants.TryStartWork(assistantId, clientsCount);
        public bool TryCollectReward(int assistantId) => assistants.TryCollectReward(assistantId);
        public bool TryTrainAssistant(int assistantId) => assistants.TryTrainAssistant(assistantId);
        public bool TryCancelTrainAssistant(int assistantId) => assistants.TryCancelTrainAssistant(assistantId);
        public bool TryLevelUp(int assistantId) => assistants.TryLevelUp(assistantId);
        public bool IsAssistantHasOngoingQuest(int assistantId) => assistants.IsAssistantHasOngoingQuest(assistantId);
        public PersonAssistantData GetAssistantById(int assistantId) => assistants.GetAssistantData(assistantId);
        /// <summary>
        /// Passes only the assistant's id, so a null assistant throws before LogicAssistants is
        /// reached; GetLevelUpExp below behaves the same.
        /// </summary>
        public int GetMaxClients(PersonAssistantData assistant) => assistants.GetMaxClients(assistant.id);
        public int GetLevelUpExp(PersonAssistantData assistant) => assistants.GetLevelUpExp(assistant.id);

        /// <summary>
        /// Bucks to skip the missing repetitions: each is priced like skipping that exercise's
        /// whole duration.
        /// </summary>
        public int GetSkipWorkoutCost(Dictionary<Exercise, int> exercisesLeft)
        {
            // Each duration is rounded to whole seconds first. For example, 3 repetitions left of
            // a 90.4-second exercise cost 3 times GetSkipCost(90). An empty dictionary costs 0.
            return exercisesLeft.Sum(e => e.Value * DynamicPrice.GetSkipCost(Mathf.RoundToInt((float) e.Key.duration.TotalSeconds)));
        }
    }
}
