/*
 * Declares the game core as the logic parts see it: one property per manager or facade, plus the
 * game state, save control and coroutine scheduling. Callers only read those objects through the
 * properties and never set them. Saving is reached in two ways: by scheduling a save of a given
 * type, or by an immediate transaction wrapped around an action that has a rollback.
 */
using System;
using System.Collections;
using Logic.Assistants.Facade;
using Logic.Facades;
using Logic.Serialization;
using Logic.SportAgency.Facade;
using Logic.Statistics;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;

namespace Logic.Core
{
    /// <summary>
    /// What the logic parts reach on the game core: its managers and facades, the game state, the
    /// save scheduling and the coroutine gate (jobs started before the game starts wait for it).
    /// </summary>
    public interface IGameCore
    {
        PlayerProfile.IPlayerProfileManager playerProfile { get; }
        Persons.IPersonManager personManager { get; }
        Estate.IEquipmentManager equipmentManager { get; }
        Rooms.IRoomManager roomManager { get; }
        Shop.IShopManager shopManager { get; }
        LogicSportShop sportShop { get; }
        LogicSportAgency sportAgency { get; }
        LogicSportsmen sportsmen { get; }
        LogicAssistants assistants { get; }
        Quests.Facade.LogicQuests quests { get; }
        JuiceBar.Facade.LogicJuiceBar juiceBar { get; }
        SportLaneQuestLogic sportLaneQuest { get; }
        SportTimeQuestLogic sportTimeQuest { get; }
        SportsmanTrainingLogic sportsmanTraining { get; }
        Shop.Facade.LogicShop shop { get; }
        Shop.Facade.LogicUltimateShop shopUltimate { get; }
        IEstateTypeProvider estateTypeProvider { get; }
        IExerciseProvider exerciseProvider { get; }
        StatisticsLogic statistics { get; }

        bool isGameStarted { get; }

        bool isSaveEnabled { get; }
        event OnSaveGameCreated onSaveGameCreated;
        event OnGameStarted onGameStarted;
        void ChangeSaveGameBehaviour(SaveGameBehaviour saveGameBehaviour);
        void ScheduleSave(ScheduledSaveType scheduledSaveType);
        /// <summary>
        /// The change comes as a delegate that reports its success, paired with a rollback delegate
        /// to undo it; the returned bool is the outcome of the transaction.
        /// </summary>
        bool ImmediateSaveTransaction(bool onlyIfSaveQueued, Func<bool> performAction, Action rollbackAction);

        void StartCoroutine(IEnumerator coroutine);
        void StopCoroutine(IEnumerator coroutine);
        /// <summary>
        /// Takes an action to run later rather than at once; the timing belongs to the implementing
        /// core.
        /// </summary>
        void DelayedInvoke(Action action);
    }
}
