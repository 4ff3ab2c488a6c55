/*
 * Lists hire offers from the data tables and hires an assistant only after the player pays the
 * hire cost. It also spawns temporary assistant characters, recording their ids so
 * KillTmpAssistants can request their removal, empty the record and schedule a save this frame.
 * Hiring and temporary spawning both build their look through GetApperance, so a temporary
 * character matches the hired one.
 */
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using Core.Analytics;
using Data;
using Data.Assistants;
using Data.Person;
using Logic.FacadesBase;
using Presentation.Facades;
using UnityEngine;

namespace Logic.Assistants.Facade
{
    [AddComponentMenu("Kingdom/Logic/Facades/Logic Hire Assistants")]
    [BindBridgeInterface(typeof (HireAssistantsPresenter))]
    [DisallowMultipleComponent]
    public class HireAssistantsLogic : BaseLogicFacade
    {
        /// <summary>
        /// Ids returned by CreateAssistantTmp; only KillTmpAssistants empties it.
        /// </summary>
        private readonly List<int> tmpAssistants = new List<int>();

        public List<AssistantHireInfo> GetHireList()
        {
            // ToList gives the caller a new list, so changing it leaves the table's collection
            // unchanged.
            return DataTables.instance.assistentHireInfos
                .ToList();
        }

        public bool Hire(AssistantHireInfo assistantHireInfo)
        {
            // When SpendMoney returns false, no assistant is created and false is returned.
            if (!playerProfile.SpendMoney(
                assistantHireInfo.hireCost,
                new Analytics.MoneyInfo("Assistant", assistantHireInfo.locName))) return false;
            
            gameCore.assistants.CreateAssistant(
                assistantHireInfo,
                GetApperance(assistantHireInfo),
                new Analytics.MoneyInfo("Assistant", assistantHireInfo.locName),
                Loc.Get(assistantHireInfo.locName)
                );
            return true;
        }

        public AssistantSkillInfo GetFirstSkill(AssistantHireInfo trainer)
        {
            // Takes the first skill in table order whose effect type is one of the trainer's skill
            // types; null when none match.
            return DataTables.instance.assistentSkillInfos
                .FirstOrDefault(i => trainer.mySkillTypes.Contains(i.effectType));
        }

        PersonAppearance GetApperance(AssistantHireInfo trainer)
        {
            var personAppearance = new PersonAppearance
            {
                gender = trainer.gender,
                bodyType = PersonAppearance.BodyType.Strong,
                race = trainer.race,
                viewType = PersonAppearance.ViewType.Gym,
                visibleMood = PersonAppearance.VisibleMood.Good,
                bodyParts = new[]
                {
                    new PersonAppearance.BodyPart(),
                    new PersonAppearance.BodyPart(),
                    new PersonAppearance.BodyPart()
                }
            };
            // Index 0 is head, 1 torso, 2 legs; only torso and legs get a clothes id, so the head
            // keeps its default clothesIdx.
            personAppearance.bodyParts[2].meshIdx = trainer.bodyPartLegsId;
            personAppearance.bodyParts[1].meshIdx = trainer.bodyPartTorsoId;
            personAppearance.bodyParts[0].meshIdx = trainer.bodyPartHeadId;
            personAppearance.bodyParts[1].clothesIdx = trainer.costumeTorsoId;
            personAppearance.bodyParts[2].clothesIdx = trainer.costumeLegsId;
            return personAppearance;
        }


        public int CreateAssistantTmp(AssistantHireInfo trainerInfo)
        {
            var appearance = GetApperance(trainerInfo);

            var personId = gameCore.personManager.CreateTmpAssistant(appearance);
            tmpAssistants.Add(personId);
            return personId;
        }

        public void KillTmpAssistants()
        {
            foreach (var personId in tmpAssistants)
            {
                gameCore.personManager.KillCharacterRequest(personId);
            }
            // Clearing after the requests stops a later call from requesting the same ids again.
            tmpAssistants.Clear();
            gameCore.ScheduleSave(Serialization.ScheduledSaveType.SaveOnThisFrame);
        }
    }
}
