/*
 * Runs the assistant feature: hiring, sending an assistant to work with generated clients, putting
 * those clients on idle club training equipment, building up coins and experience as clients
 * finish exercises, paying the reward, and level-up quests. Static events and player actions mark
 * assistants dirty, and Update then rebuilds each dirty assistant's client list, sends finished
 * clients away and tops up missing clients. New clients come from a delayed spawn coroutine whose
 * ids join a train queue, and TryTrainClients drains that queue whenever equipment is free.
 * clientsWaitForSpawn counts spawns still pending per assistant, so repeated passes do not spawn
 * too many clients. Offline credit happens only if CollectOfflineWorkReward has filled its two
 * lists before the IPersistent post-load hook runs; the facade itself saves no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using Core;
using Core.EventSystem;
using Data;
using Data.Assistants;
using Data.Estate;
using Data.Person;
using Data.Room;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Persons.Tasks;
using Logic.Quests.Visitor;
using Logic.Serialization;
using Presentation.Facades;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Logic.Assistants.Facade
{
    [AddComponentMenu("Kingdom/Logic/Facades/Logic Assistants")]
    [BridgeBinder.BindBridgeInterface(typeof(PresentationAssistants))]
    [DisallowMultipleComponent]
    public class LogicAssistants : BaseLogicFacade, IPersistent
    {
        /// <summary>
        /// Raised from AssistantOnPostLoad, once for each assistant after its own post-load, after
        /// any WorkMax greeting has been sent.
        /// </summary>
        public event Action<PersonAssistant> onAssistantPostLoad;

        /// <summary>
        /// Client ids waiting for free club equipment, taken in arrival order by TryTrainClients.
        /// Spawn callbacks and loaded clients that found no equipment both add to it.
        /// </summary>
        private Queue<int> clientsTrainQueue = new Queue<int>();
        /// <summary>
        /// Each assistant id is added at most once, by StartAssiatantWorkCooldownIfNeeded.
        /// </summary>
        private List<int> workingAssistantsIds = new List<int>();
        /// <summary>
        /// Assistants to rebuild on the next Update. An assistant marked twice in a frame is
        /// processed twice, but the pending-spawn count makes the second pass spawn nothing: target
        /// 5, 3 present gives 2 pending, and the second pass computes 5 - 3 - 2 = 0. Null entries
        /// are skipped.
        /// </summary>
        private List<PersonAssistant> dirtyAssistants = new List<PersonAssistant>();
        /// <summary>
        /// Clients that play the victory emotion and quit on the next Update; the list is cleared
        /// after each pass.
        /// </summary>
        private List<PersonAssistantClient> clientsToLeave = new List<PersonAssistantClient>();

        private PresentationAssistants presenter;

        private IPersonManager personManagerInstance;
        private IPersonManager personManager
        {
            // Fetched from the same GameObject on first use and cached; a null result is looked up
            // again on the next access.
            get { return personManagerInstance ?? (personManagerInstance = GetComponent<IPersonManager>()); }
        }

        /// <summary>
        /// Assistant id mapped to clients scheduled by ClientSpawnJob but not yet spawned.
        /// CreateClients adds to it, each spawn attempt takes one away, and collecting the reward
        /// removes the entry.
        /// </summary>
        private Dictionary<int, int> clientsWaitForSpawn = new Dictionary<int, int>();

        /// <summary>
        /// The bridge binder calls this with the presenter. The static event handlers added here
        /// are removed in OnDestroy, because static events outlive this component.
        /// </summary>
        [BindBridgeSubscribe]
        private void Subscribe(PresentationAssistants presenter)
        {
            this.presenter = presenter;

            StaticEvent<AssistantClientSentencedEvent.Delegate, PersonAssistantClient>
                .Event += OnAssistantClientSentenced;

            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Estate.Equipment, Exercise, bool>
                .Event += OnCharacterEndedExerciseEvent;
        }

        public void OnDestroy()
        {
            StaticEvent<AssistantClientSentencedEvent.Delegate, PersonAssistantClient>
                .Event -= OnAssistantClientSentenced;

            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Estate.Equipment, Exercise, bool>
                .Event -= OnCharacterEndedExerciseEvent;
        }

        /// <summary>
        /// Marks the client's assistant for rebuilding and lets queued clients try for equipment
        /// again. If no assistant owns the client, a null is queued, which Update skips.
        /// </summary>
        private void OnAssistantClientSentenced(PersonAssistantClient person)
        {
            var assistant = GetAssistentForClient(person.id);
            SetDirty(assistant);
            TryTrainClients();
        }

        private void OnCharacterEndedExerciseEvent(Person person, Estate.Equipment equipment, Exercise exercise,
            bool isSkiped)
        {
            // An assistant client earns its assistant a reward. A client whose assistant is gone,
            // for example after the reward was collected, is sent away instead.
            var client = person as PersonAssistantClient;
            if (client != null)
            {
                var assistant = GetAssistentForClient(client.id);
                if (assistant != null)
                {
                    SetDirty(assistant);
                    PersonAssistantData data = assistant.data as PersonAssistantData;
                    // Credit is given only while the assistant has work data; after collection,
                    // finished clients earn nothing.
                    if (data.workData != null)
                    {
                        //Experience
                        data.workData.rewardExperience += DataTables.instance.balanceData.Assistants.expRewardForClient;
                    
                        //Ravenue
                        float newCoinsReward = exercise.profits.coins * 1f;
                        newCoinsReward *= DataTables.instance.balanceData.Assistants.coinsRewardMultiplayer;
                        var coinReward = data.skills.FirstOrDefault(i => i.effectType == AssistantSkillType.RavenueIncrease);
                        // Worked example: profits.coins 10 and multiplier 1.5 give 15, and a 20
                        // percent RavenueIncrease skill raises that to 18; CeilToInt then rounds
                        // any fraction up.
                        if (coinReward != null) newCoinsReward = newCoinsReward + newCoinsReward * coinReward.effectAmount / 100;
                        // Capped at the level's maxCoins: 95 stored plus 18 earned against a cap
                        // of 100 gives 100, which then sets WorkMax.
                        data.workData.rewardCoins = Mathf.Min(GetBaseLevelUpInfo(data.level).maxCoins,
                                data.workData.rewardCoins + Mathf.CeilToInt(newCoinsReward));
                    
                    
                        //CheckState
                        if (data.workData.rewardCoins >= GetBaseLevelUpInfo(data.level).maxCoins) assistant.SetAssistantState(AssistantState.WorkMax);
                        // Runs on every client finish while the state is WorkMax, not only the one
                        // that reached the cap, so the assistant is told to idle and greet again
                        // each time.
                        if (data.assistantState == AssistantState.WorkMax)
                        {
                            assistant.SetTask(new TaskIdle(assistant, assistant.idleZoneName));
                            StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(assistant, AnimationSocial.Greeting,-1,true,null);
                        }
                    }
                }
                else MakeLeave(client);
            }
            else
            {
                // When an assistant finishes its own exercise and its level-up quest is completed,
                // it moves to WorkoutSentenced, which TryLevelUp accepts.
                var assistant = person as PersonAssistant;
                if (assistant != null)
                {
                    var quest = gameCore.quests.visitorQuests.GetVisitorQuest(assistant.id);
                    if (quest != null && quest.completed)
                    {
                        assistant.SetAssistantState(AssistantState.WorkoutSentenced);
                    }
                }
            }
        }

        /// <summary>
        /// Deferred to Update, which plays the victory emotion before the client quits.
        /// </summary>
        void MakeLeave(PersonAssistantClient client)
        {
            clientsToLeave.Add(client);
        }

        void SetDirty(PersonAssistant assistant)
        {
            dirtyAssistants.Add(assistant);
        }

        /// <summary>
        /// Two phases: rebuild dirty assistants (which may add clients to clientsToLeave), then
        /// send off every client queued to leave.
        /// </summary>
        void Update()
        {
            if (dirtyAssistants.Any())
            {
                foreach (var assistant in dirtyAssistants)
                {
                    if (assistant == null) continue;
                    var adata = assistant.data as PersonAssistantData;

                    //ClientsCheck
                    if (adata.workData != null)
                    {
                        // Ids that no longer resolve to a person are dropped here, and therefore
                        // from the stored list too.
                        var clients = adata.workData.clients.Select(i => personManager.GetPerson(i)).Where(i => i != null).ToList();

                        // Finished clients are sent away but kept in the stored list through the
                        // toLeave check below, so they stay counted until they are gone.
                        var toLeave = clients.Where(client => client.state == PersonState.ExerciseComplete).ToList();
                        clientsToLeave.AddRange(toLeave.Cast<PersonAssistantClient>());

                        var newClients = clients.Where(i =>
                            i.state == PersonState.InQueue ||
                            i.state == PersonState.InQueue ||
                            i.state == PersonState.Workout ||
                            i.state == PersonState.WorkoutPending ||
                            i.state == PersonState.Idle ||
                            i.state == PersonState.Leaving ||
                            toLeave.Contains(i)).ToList();

                        // Clients in any state not listed above are removed from the assistant's
                        // list.
                        adata.workData.clients = newClients.Select(i => i.id).ToArray();

                        if (adata.assistantState == AssistantState.Work)
                        {
                            // Counts every resolved client, including those the state filter just
                            // removed, so those still reduce the number spawned on this pass.
                            int current = clients.Count;
                            // Needed clients are the target count minus the present ones and minus
                            // those already scheduled to spawn, so repeated dirty marks don't
                            // spawn twice. A zero or negative result spawns nothing and leaves the
                            // pending count as it is.
                            int clientsNeeded = adata.workData.trainClientsCount - current - (clientsWaitForSpawn.ContainsKey(adata.id) ? clientsWaitForSpawn[adata.id] : 0);
                            // Example: target 5, 3 present, 1 pending gives 1 needed, so one
                            // client is scheduled and the pending count becomes 2.
                            if (clientsNeeded > 0) CreateClients(clientsNeeded, adata, createdClient =>
                            {
                                // Runs later from the coroutine. It queues the client for
                                // equipment, records it on the assistant, saves this frame and
                                // tries to start training at once.
                                clientsTrainQueue.Enqueue(createdClient);
                                adata.workData.clients = adata.workData.clients.Concat(new[] {createdClient}).ToArray();
                                gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                                TryTrainClients();
                            });
                        }
                    }
                }

                dirtyAssistants.Clear();
            }

            if (clientsToLeave.Any())
            {
                foreach (var client in clientsToLeave)
                {
                    // Deselects the client if selected before it quits, once the victory emotion
                    // is done.
                    presenter.PlayClientVictoryEmotion(client.id, () =>
                    {
                        if (personManager.selectedCharacterId == client.id)
                            personManager.DeselectCharacterIfSelectedRequest(client.id);
                        client.Quit();
                    });
                }

                // Cleared only after the loop, so each queued client gets one emotion per pass.
                clientsToLeave.Clear();
            }
        }

        public int CreateAssistant(AssistantHireInfo assistentHireInfo, PersonAppearance assistentApperance,
            global::Core.Analytics.Analytics.MoneyInfo info, string name = null)
        {
            if(info.itemType != "")
                PersistentCore.instance.analytics.AddMoneyEvent("Assistant", 1, info.itemType, info.itemId);

            // The person manager creates the person. The new assistant starts Idle at level 1 with
            // no experience and the hire info's skill types, and its id is returned.
            int assistantId = personManager.CreateAssistant(assistentApperance, name);
            var assistant = personManager.GetPerson(assistantId) as PersonAssistant;
            PersonAssistantData data = assistant.data as PersonAssistantData;

            data.SetAssistantState(AssistantState.Idle);
            data.skillTypes = assistentHireInfo.mySkillTypes;
            data.experience = 0;
            data.level = 1;
            
            return assistantId;
        }

        /// <summary>
        /// The pending count is raised before the coroutine starts, so an Update in the same frame
        /// already sees these clients as scheduled.
        /// </summary>
        void CreateClients(int clientsCount, PersonAssistantData assistantData, Action<int> createClientCallback)
        {
            if (clientsWaitForSpawn.ContainsKey(assistantData.id))
            {
                clientsWaitForSpawn[assistantData.id] += clientsCount;
            }
            else clientsWaitForSpawn.Add(assistantData.id, clientsCount);
            
            StartCoroutine(ClientSpawnJob(clientsCount, assistantData, createClientCallback));
        }

        /// <summary>
        /// Spawns one client after each clientSpawnDelay. Three clients with a 2-second delay
        /// appear at about 2, 4 and 6 seconds.
        /// </summary>
        System.Collections.IEnumerator ClientSpawnJob(int clientsCount, PersonAssistantData assistantData,
            Action<int> createClientCallback)
        {
            var work = assistantData.workData;
            for (var i = 0; i < clientsCount; i++)
            {
                yield return new WaitForSeconds(DataTables.instance.balanceData.Assistants.clientSpawnDelay);
                // A work collected meanwhile spawns none of its clients still to come.
                if (assistantData.workData != work) yield break;
                // Random.Range with int bounds excludes the upper one, so only 0 or 1 is cast.
                var gender = (PersonAppearance.Gender) Random.Range(0, 2);
                // The client gets a random name for its gender and carries the assistant's name.
                int clientId = personManager.CreateAssistantClient(gender, gameCore.personManager.GenerateRandomName(gender),assistantData.name);
                // The pending count drops for every attempt; only a valid id reaches the callback.
                if (clientsWaitForSpawn.ContainsKey(assistantData.id))
                {
                    clientsWaitForSpawn[assistantData.id] -= 1;
                }
                if (clientId != PersonData.InvalidId) createClientCallback(clientId);
            }
        }

        public PersonAssistant[] GetAssistants()
        {
            return personManager.GetAssistants();
        }

        public PersonAssistantData GetAssistantData(int assistantId)
        {
            // Null when no assistant has this id. Callers below that read workData or level use
            // the result directly.
            return GetAssistants().FirstOrDefault(i => i.id == assistantId)?.data as PersonAssistantData;
        }

        public int[] GetAssistentClients(int assistantId)
        {
            var data = GetAssistantData(assistantId);
            // Null means the assistant is not working; an empty array means it is working with no
            // clients yet.
            if (data.workData == null) return null;
            return data.workData.clients;
        }

        public int GetColletcedCoinsReward(int assistantId)
        {
            var data = GetAssistantData(assistantId);
            // Zero when not working.
            if (data.workData == null) return 0;
            return data.workData.rewardCoins;
        }

        private PersonAssistant GetAssistantPerson(int assistantId)
        {
            return GetAssistants().FirstOrDefault(i => i.id == assistantId);
        }

        /// <summary>
        /// Looks up the level-table row. A level not in the table falls back to the last row, so
        /// level 7 with rows up to 5 uses row 5.
        /// </summary>
        private AssistantLevelUpData GetBaseLevelUpInfo(int level)
        {
            return DataTables.instance.assistantLevelUpDatas.FirstOrDefault(i => i.level == level)
                   ?? DataTables.instance.assistantLevelUpDatas[DataTables.instance.assistantLevelUpDatas.Length - 1];
            
        }

        public int GetLevelUpExp(int assistantId)
        {
            var data = GetAssistantData(assistantId);
            var exp = GetBaseLevelUpInfo(data.level).expToLevelUp;
            var levelUpDecrease = data.skills.FirstOrDefault(s => s.effectType == AssistantSkillType.SelfLevelUpExpReduce);
            // Example: expToLevelUp 200 with a 15 percent SelfLevelUpExpReduce gives 200 - 30 =
            // 170, rounded down.
            if (levelUpDecrease != null) exp = Mathf.FloorToInt(exp - exp * levelUpDecrease.effectAmount / 100f);
            return exp;
        }

        public int GetMaxClients(int assistantId)
        {
            var data = GetAssistantData(assistantId);
            // Taken from the level table; TryStartWork rejects larger client counts.
            return GetBaseLevelUpInfo(data.level).maxClients;
        }

        private void StartAssiatantWorkCooldownIfNeeded(PersonAssistant assistant)
        {
            // Keeps the id list free of duplicates.
            if (workingAssistantsIds.Contains(assistant.id)) return;

            workingAssistantsIds.Add(assistant.id);
        }

        /// <summary>
        /// Starts exercises in queue order until the queue is empty or no idle training equipment
        /// is left; the rest stay queued for the next call.
        /// </summary>
        void TryTrainClients()
        {
            while (clientsTrainQueue.Count > 0)
            {
                var freeEquip = GetFreeEquip();
                if (freeEquip == null)
                {
                    return;
                }

                // Each started exercise claims its equipment, so the next GetFreeEquip looks among
                // the rest.
                StartClientExercise(freeEquip, clientsTrainQueue.Dequeue());
            }
        }

        /// <summary>
        /// Picks uniformly among idle training equipment in the club room; returns null when there
        /// is none.
        /// </summary>
        Estate.Equipment GetFreeEquip()
        {
            var clubEquip = gameCore.equipmentManager.equipment.Where(i =>
                i.Value.roomName == gameCore.roomManager.GetRoomNameOfType(RoomType.Club) &&
                i.Value.estateType.itemType == EstateType.Subtype.Training && i.Value.state == EquipmentState.Idle).ToList();
            if (!clubEquip.Any()) return null;

            return clubEquip[Random.Range(0, clubEquip.Count)].Value;
        }

        void StartClientExercise(Estate.Equipment equip, int clientId)
        {
            // The exercise is chosen at random from the equipment's exercise list.
            var exercise = equip.estateType.exercises[Random.Range(0, equip.estateType.exercises.Length)];

            var client = gameCore.personManager.GetPerson(clientId) as PersonAssistantClient;
            var assistantData = GetAssistentForClient(clientId).data as PersonAssistantData;
            // The equipment is the client's from now on, while it still walks in, so no other
            // client is given it.
            equip.StartPendingExercise(client, exercise);

            //SkillTest
            var addForcedTime = assistantData.skills.FirstOrDefault(i => i.effectType == AssistantSkillType.TrainTimeReduce);
            
            // TrainTimeReduce shortens the duration, so 60 seconds with 25 percent gives 45
            // seconds; without the skill, null is passed as the duration.
            if(addForcedTime != null) 
                client.AddTask(new TaskExercise(client, equip, exercise,TimeSpan.FromSeconds(exercise.duration.TotalSeconds - exercise.duration.TotalSeconds * addForcedTime.effectAmount / 100)));
            else
                client.AddTask(new TaskExercise(client, equip, exercise, null));
            
            Debug.LogFormat("Start training client {0} (id {1}) at equip {2} (id {3}", client.name, client.id, equip.estateType.locNameId, equip.id);
        }

        /// <summary>
        /// Null when the id is not a client of an assistant.
        /// </summary>
        public PersonAssistantClient GetAssistantClient(int clientId)
        {
            return gameCore.personManager.GetPerson(clientId) as PersonAssistantClient;
        }

        public PersonAssistant GetAssistentForClient(int id)
        {
            // First assistant whose current work list holds the id; assistants with no work data
            // never match.
            return GetAssistants().FirstOrDefault(i => (i.data as PersonAssistantData)?.workData?.clients.Contains(id) == true);
        }

        /// <summary>
        /// Equipment mapped to its offline idle time, filled by CollectOfflineWorkReward and used
        /// up by the post-load hook. Null means nobody was training on that equipment.
        /// </summary>
        List<KeyValuePair<Estate.Equipment, TimeSpan?>> offlineWorkEquipIdleTime;
        /// <summary>
        /// Assistants that had work data when the saved persons were read.
        /// </summary>
        List<PersonAssistantData> offlineWorkWorkedAssistants;

        /// <summary>
        /// Reads the loaded person data before post-load and records, for each club training
        /// equipment, how long it stood idle.
        /// </summary>
        public void CollectOfflineWorkReward(List<PersonData> personsData)
        {
            //prepare
            var allClubEquip = gameCore.equipmentManager.equipment.Where(e =>
                e.Value.roomName == gameCore.roomManager.GetRoomNameOfType(RoomType.Club) &&
                e.Value.estateType.itemType == EstateType.Subtype.Training).ToList();

            // Only people training on club training equipment give an exact idle start.
            var trainingPersons = personsData.Where(p => p.isTraining
                                                         && allClubEquip.Any(e => e.Key == p.workoutEquipmentId)
            ).ToList();

            // With a trainee, idle time is now minus that trainee's exercise end time. An end time
            // in the future gives a negative span, which the post-load loop drops at once.
            offlineWorkEquipIdleTime = allClubEquip.Select(e =>
            {
                var person = trainingPersons.FirstOrDefault(p => p.workoutEquipmentId == e.Key);
                return new KeyValuePair<Estate.Equipment, TimeSpan?>(
                    e.Value,
                    person == null ? null : (TimeSpan?) (DateTime.UtcNow - person.exerciseEndTime)
                );
            }).ToList();

            // Only assistants with work data share in the offline credit.
            offlineWorkWorkedAssistants = personsData
                .Where(i => i is PersonAssistantData)
                .Cast<PersonAssistantData>()
                .Where(d => d.workData != null)
                .ToList();

            //Save Loss data
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        /// <summary>
        /// Hooks post-load handlers. Every assistant gets AssistantOnPostLoad, working ones also
        /// get OnWorkedAssistantLoaded, and their Idle clients get OnClientPostLoad. Each handler
        /// removes itself, so it runs once.
        /// </summary>
        public void OnPersonsPostLoad()
        {
            var assistants = GetAssistants();
            foreach (var assistant in assistants)
            {
                assistant.onPostLoad += AssistantOnPostLoad;
                PersonAssistantData data = assistant.data as PersonAssistantData;

                if (data.workData != null)
                {
                    assistant.onPostLoad += OnWorkedAssistantLoaded;

                    foreach (var client in data.workData.clients)
                    {
                        var clientPerson = personManager.GetPerson(client) as PersonAssistantClient;
                        if (clientPerson != null && clientPerson.state == PersonState.Idle)
                        {
                            clientPerson.onPostLoad += OnClientPostLoad;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-sends the WorkMax greeting after a load, then raises onAssistantPostLoad.
        /// </summary>
        private void AssistantOnPostLoad(PersonAssistant personAssistant)
        {
            personAssistant.onPostLoad -= AssistantOnPostLoad;
            if (((PersonAssistantData)personAssistant.data).assistantState == AssistantState.WorkMax)
                StaticEvent<PlayEmoteAnimationEvent.Delegate,Person,AnimationSocial,int,bool,Action>.Send(personAssistant,AnimationSocial.Greeting,-1,true,null);
            onAssistantPostLoad?.Invoke(personAssistant);
        }

        /// <summary>
        /// Restores the work task and marks the assistant dirty, so the next Update rebuilds its
        /// clients and spawns any that are missing.
        /// </summary>
        private void OnWorkedAssistantLoaded(PersonAssistant assistant)
        {
            assistant.onPostLoad -= OnWorkedAssistantLoaded;
            assistant.SetTask(new TaskAssistantWork(assistant));
            SetDirty(assistant);
        }

        /// <summary>
        /// A loaded idle client goes straight onto a random idle club training equipment, using the
        /// same filter as GetFreeEquip, or waits in the train queue.
        /// </summary>
        private void OnClientPostLoad(PersonAssistantClient personAssistantClient)
        {
            personAssistantClient.onPostLoad -= OnClientPostLoad;

            var freeEquip = gameCore.equipmentManager.equipment.Where(i =>
                i.Value.roomName == gameCore.roomManager.GetRoomNameOfType(RoomType.Club) &&
                i.Value.estateType.itemType == EstateType.Subtype.Training && i.Value.state == EquipmentState.Idle).ToList();
            if (freeEquip.Count > 0)
            {
                StartClientExercise(freeEquip[Random.Range(0, freeEquip.Count)].Value, personAssistantClient.id);
            }
            else
            {
                clientsTrainQueue.Enqueue(personAssistantClient.id);
            }
        }

        /// <summary>
        /// Fails without changing anything if the assistant already works, asks for more than
        /// maxClients (4 against 3 fails), or is not Idle.
        /// </summary>
        public bool TryStartWork(int assistantId, int clientsCount)
        {
            var person = GetAssistantPerson(assistantId);
            var assistantData = person.data as PersonAssistantData;
            if (assistantData.workData != null) return false;
            if (clientsCount > GetMaxClients(assistantId)) return false;
            if (assistantData.assistantState != AssistantState.Idle) return false;

            // Work starts with no clients and no rewards; clients are added one by one as the
            // coroutine spawns them.
            assistantData.workData = new AssistantWorkData
            {
                rewardCoins = 0,
                clients = new int[0],
                rewardExperience = 0,
                workFinishTime = DateTime.MaxValue.ToUniversalTime()
            };
            assistantData.workData.trainClientsCount = clientsCount;
            CreateClients(clientsCount, assistantData, createdClient =>
            {
                clientsTrainQueue.Enqueue(createdClient);
                assistantData.workData.clients = assistantData.workData.clients.Concat(new[] { createdClient }).ToArray();
                TryTrainClients();
            });
            // Spawning is only scheduled at this point, so the assistant starts working, the data
            // is saved and the assistant is deselected before any client appears.
            person.StartWork();
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            
            StartAssiatantWorkCooldownIfNeeded(person);
            personManager.DeselectCharacterIfSelectedRequest(assistantId);
            
            return true;
        }

        public bool TryCollectReward(int assistantId)
        {
            // Unlike the callback in Update, the spawn callback here does not save after each
            // client.
            var person = GetAssistantPerson(assistantId);
            var assistantData = person.data as PersonAssistantData;

            // A reward can be collected during Work and once capped at WorkMax.
            if (assistantData.workData == null) return false;
            if (assistantData.assistantState != AssistantState.Work && assistantData.assistantState != AssistantState.WorkMax) return false;

            // Pays the collected coins. Experience is capped at the level-up threshold: 150 plus
            // 40 against 170 gives 170.
            playerProfile.AddCoins(assistantData.workData.rewardCoins,
                new global::Core.Analytics.Analytics.MoneyInfo("AssistantReward", person.name));
            assistantData.experience = Mathf.Min(assistantData.experience + assistantData.workData.rewardExperience,
                GetLevelUpExp(assistantId));
            // Clearing the work data also stops any running ClientSpawnJob, whose check on its
            // work object then fails; the pending count is dropped with it.
            assistantData.workData = null;
            clientsWaitForSpawn.Remove(assistantId);

            assistantData.SetAssistantState(AssistantState.Idle);
            // The assistant returns to Idle in both its assistant state and its person state.
            personManager.SetCharacterState(person, PersonState.Idle);
            person.EndWork();
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);

            return true;
        }

        /// <summary>
        /// Allowed only from Idle. Any earlier quest is removed, and a new one is generated with as
        /// many objectives as the level table allows.
        /// </summary>
        public bool TryTrainAssistant(int assistantId)
        {
            var assistantData = GetAssistantData(assistantId);

            if (assistantData == null) return false;
            if (assistantData.assistantState != AssistantState.Idle) return false;

            var oldQuest = gameCore.quests.visitorQuests.GetVisitorQuest(assistantId);
            if (oldQuest != null) gameCore.quests.visitorQuests.RemoveQuest(oldQuest);

            var objectives = GetBaseLevelUpInfo(assistantData.level).maxObjectivesToLevelUp;
            VisitorQuestLogic quest = gameCore.quests.visitorQuests.GenerateAssistantQuest(assistantId, objectives);
            assistantData.levelUpQuest = quest;

            // WorkoutIdle is one of the states TryCancelTrainAssistant and TryLevelUp accept.
            assistantData.SetAssistantState(AssistantState.WorkoutIdle);
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);

            return true;
        }

        /// <summary>
        /// Allowed only while a quest exists and the assistant is in Workout or WorkoutIdle. It
        /// returns to Idle, the quest is removed, and any exercise in progress is ended.
        /// </summary>
        public bool TryCancelTrainAssistant(int assistantId)
        {
            var assistantData = GetAssistantData(assistantId);

            if (assistantData == null) return false;
            if (assistantData.assistantState != AssistantState.Workout &&
                assistantData.assistantState != AssistantState.WorkoutIdle) return false;
            if (assistantData.levelUpQuest == null) return false;

            assistantData.SetAssistantState(AssistantState.Idle);
            gameCore.quests.visitorQuests.RemoveQuest(assistantData.levelUpQuest);
            assistantData.levelUpQuest = null;
            if (assistantData.workoutExercise != null)
                GetAssistantPerson(assistantId).EndExercise(true,false);

            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);

            return true;
        }

        /// <summary>
        /// True only while a quest exists and is not yet completed.
        /// </summary>
        public bool IsAssistantHasOngoingQuest(int assistantId)
        {
            var assistantData = GetAssistantData(assistantId);

            if (assistantData == null) return false;

            return assistantData.levelUpQuest != null && !assistantData.levelUpQuest.completed;
        }

        /// <summary>
        /// Requires a completed quest and one of the three workout states. It raises the level by
        /// one, resets experience, removes the quest and ends any exercise in progress.
        /// </summary>
        public bool TryLevelUp(int assistantId)
        {
            var assistantData = GetAssistantData(assistantId);

            if (assistantData == null) return false;
            if (assistantData.assistantState != AssistantState.WorkoutSentenced && 
                assistantData.assistantState != AssistantState.WorkoutIdle && 
                assistantData.assistantState != AssistantState.Workout) 
                return false;
            if (assistantData.levelUpQuest == null) return false;
            if (!assistantData.levelUpQuest.completed) return false;

            assistantData.SetAssistantState(AssistantState.Idle);
            assistantData.level++;
            assistantData.experience = 0;
            gameCore.quests.visitorQuests.RemoveQuest(assistantData.levelUpQuest);
            assistantData.levelUpQuest = null;
            if (assistantData.workoutExercise != null)
                GetAssistantPerson(assistantId).EndExercise(true,false);

            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);

            return true;
        }
            
        #region Serialization

        /// <summary>
        /// The facade registers under its own type name but stores nothing: Serialize returns null
        /// and Deserialize reports success.
        /// </summary>
        string IPersistent.propertyName => typeof(LogicAssistants).Name;
        Type IPersistent.propertyType => typeof(LogicAssistants);

        bool IPersistent.Deserialize(object obj)
        {
            return true;
        }

        object IPersistent.Serialize()
        {
            return null;
        }

        void IPersistent.OnPreLoad()
        {
        }

        void IPersistent.OnLoaded(bool success)
        {
        }

        /// <summary>
        /// Turns the lists prepared by CollectOfflineWorkReward into rewards. With no equipment or
        /// no working assistants it does nothing.
        /// </summary>
        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave)
        {
            if (offlineWorkEquipIdleTime == null || offlineWorkWorkedAssistants == null ||
                !offlineWorkEquipIdleTime.Any() ||
                !offlineWorkWorkedAssistants.Any()) return; //data is not prepared, continue with regular logic

            //Prepare offline work info
            for (int i = 0; i < offlineWorkEquipIdleTime.Count; i++)
            {
                // Equipment with nobody training on it counts as idle for the whole time since the
                // save.
                var idleTime = offlineWorkEquipIdleTime[i];
                if (idleTime.Value == null)
                    offlineWorkEquipIdleTime[i] = new KeyValuePair<Estate.Equipment, TimeSpan?>(offlineWorkEquipIdleTime[i].Key,timePassedSinceSave);
            }

            // One entry for each simulated exercise: the assistant credited and the exercise's
            // coin profit.
            List<KeyValuePair<PersonAssistantData, int>> personCoins = new List<KeyValuePair<PersonAssistantData, int>>();
            // Offline credit loop: each club training equipment's idle time is spent on
            // back-to-back exercises, each one credited to a randomly chosen working assistant.
            // Equipment is dropped from the list once its remaining time is shorter than the next
            // rolled exercise or the exercise takes no time, so the loop ends when every item has
            // run out.
            while (offlineWorkEquipIdleTime.Any())
            {
                //Random Assistant 
                var randomAssistant = offlineWorkWorkedAssistants[Random.Range(0, offlineWorkWorkedAssistants.Count)];
               
                //Equip (first in offlineWorkEquipIdleTime)
                var equip = offlineWorkEquipIdleTime.First();
                
                //Random exercise
                var exercise = equip.Key.estateType.exercises[Random.Range(0, equip.Key.estateType.exercises.Length)];

                //Skill 
                float dev = 1 - (randomAssistant.skills.FirstOrDefault(s => s.effectType == AssistantSkillType.TrainTimeReduce)?.effectAmount ?? 0) / 100f;
                // Example: a 60-second exercise with a 25 percent TrainTimeReduce gives 0.75 × 60
                // = 45 seconds. With 100 seconds of idle time, 55 remain and one credit entry is
                // added.
                var trainingTime = TimeSpan.FromSeconds(exercise.duration.TotalSeconds*dev);
                if (equip.Value < trainingTime || trainingTime <= TimeSpan.Zero)
                {
                    offlineWorkEquipIdleTime.RemoveAt(0);
                }
                else
                {
                    offlineWorkEquipIdleTime[0] = new KeyValuePair<Estate.Equipment, TimeSpan?>(equip.Key, equip.Value - trainingTime);
                    personCoins.Add(new KeyValuePair<PersonAssistantData, int>(randomAssistant, exercise.profits.coins));
                }
            }

            //Calculate
            foreach (var data in offlineWorkWorkedAssistants)
            {
                // Example: an assistant with three entries worth 10, 20 and 10 coins gains 3 ×
                // expRewardForClient experience and (int)(40 × coinsRewardMultiplayer) coins. The
                // fraction is cut off here, whereas live work rounds up for each exercise.
                data.workData.rewardExperience += personCoins.Count(p=>p.Key.id == data.id) * DataTables.instance.balanceData.Assistants.expRewardForClient;
                data.workData.rewardCoins += (int)(personCoins.Sum(p=>p.Key.id == data.id ? p.Value : 0) * DataTables.instance.balanceData.Assistants.coinsRewardMultiplayer);
                
                // Coins are capped at the level's maxCoins, the same limit as live work. Reaching
                // the cap sets WorkMax (announced, like every state change), without the idle task
                // or emote used in the live path.
                data.workData.rewardCoins = Mathf.Clamp(data.workData.rewardCoins, 0,GetBaseLevelUpInfo(data.level).maxCoins);
                if (data.workData.rewardCoins >= GetBaseLevelUpInfo(data.level).maxCoins) data.SetAssistantState(AssistantState.WorkMax); 
            }
        }

        void IPersistent.OnLoadSkipped()
        {
        }

        void IPersistent.InitDefaultData()
        {
        }
        #endregion

        /// <summary>
        /// Asks the person manager to select the assistant.
        /// </summary>
        public void SelectAssistant(int assistantId)
        {
            personManager.SelectCharacterRequest(assistantId);
        }

        public VisitorQuestLogic GetAssistantQuest(int assistantId)
        {
            // The assistant's quest is looked up among visitor quests by the assistant's id.
            return gameCore.quests.visitorQuests.GetVisitorQuest(assistantId);
        }

        public PersonAssistant GetAssistant(int id)
        {
            // Null when the id belongs to no assistant.
            return gameCore.personManager.GetPerson(id) as PersonAssistant;
        }
    }
}
