using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Assistants;
using Data.Estate;
using Data.Person;
using Data.PlayerProfile;
using Data.Room;
using Newtonsoft.Json;
using Xunit;

namespace Game.Tests
{
    public class DataTablesTests
    {
        private static DataTables tables => DataTables.instance;

        [Fact]
        public void ShippedTablesLoadWithEveryTableFilled()
        {
            Assert.NotEmpty(tables.exercises);
            Assert.NotEmpty(tables.estateTypes);
            Assert.NotEmpty(tables.sportExercises);
            Assert.NotEmpty(tables.sportEquipment);
            Assert.NotEmpty(tables.personFirstNamesMale);
            Assert.NotEmpty(tables.personFirstNamesFemale);
            Assert.NotEmpty(tables.personLastNamesMale);
            Assert.NotEmpty(tables.personLastNamesFemale);
            Assert.NotEmpty(tables.costumes);
            Assert.NotEmpty(tables.sportCostumes);
            Assert.NotEmpty(tables.personsPhrases);
            Assert.NotEmpty(tables.expand);
            Assert.NotEmpty(tables.styleCapacity);
            Assert.NotEmpty(tables.capacityLevels);
            Assert.Equal(3, tables.assistentHireInfos.Length);
            Assert.NotEmpty(tables.assistentSkillInfos);
            Assert.NotEmpty(tables.assistantLevelUpDatas);
            Assert.NotEmpty(tables.resourcesInfo);
            Assert.NotEmpty(tables.balanceData.Storage.Resources);
            Assert.True(tables.balanceData.Characters.Movement.moveToEquipmentToWorkPriorityDelta > 0);
            Assert.True(tables.balanceData.Assistants.clientSpawnDelay > 0);
        }

        [Fact]
        public void LookupsByIdGiveTheSharedRows()
        {
            foreach (var pair in tables.exercises)
            {
                Assert.Equal(pair.Key, pair.Value.id);
            }
            foreach (var pair in tables.estateTypes)
            {
                Assert.Equal(pair.Key, pair.Value.id);
                // Estate types name their exercises by id; they hold the exercise table's rows.
                Assert.All(pair.Value.exercises, e => Assert.Same(tables.exercises[e.id], e));
            }
            Assert.Contains(tables.estateTypes.Values, t => t.itemType == EstateType.Subtype.Training && t.exercises.Length > 0);
            Assert.Contains(tables.estateTypes.Values, t => t.itemType == EstateType.Subtype.Chair && t.exercises.Length >= 3);
            foreach (var sport in tables.sportExercises)
            {
                Assert.Equal(EstateType.Subtype.Sport, tables.estateTypes[sport.estateTypeId].itemType);
                Assert.Contains(tables.exercises[sport.exerciseId], tables.estateTypes[sport.estateTypeId].exercises);
                Assert.Contains(tables.sportEquipment, e => e.id == sport.estateTypeId);
            }
            Assert.Equal(TimeSpan.FromSeconds(40), tables.exercises[2].duration);
            Assert.Equal(Exercise.InterruptType.ForBucksNoFree, tables.exercises[4].interruptType);
            Assert.Equal(5, tables.expand[RoomExpandInfo.CreateKey(1, "Club")].addStyle);
            Assert.Contains(tables.balanceData.Storage.Resources, r => !r.Value.disabled && r.Value.category == "Juice");
        }

        [Fact]
        public void CostumeTablesCoverEveryGenderAndRank()
        {
            foreach (PersonAppearance.Gender gender in Enum.GetValues(typeof(PersonAppearance.Gender)))
            {
                foreach (var viewType in new[] { PersonAppearance.ViewType.Gym, PersonAppearance.ViewType.Street })
                {
                    foreach (PersonAppearance.BodyPart.PartType part in Enum.GetValues(typeof(PersonAppearance.BodyPart.PartType)))
                    {
                        Assert.Contains(tables.costumes, c => c.gender == gender && c.partType == part && (c.anyViewType || c.viewType == viewType));
                    }
                }
                foreach (SportsmanType type in Enum.GetValues(typeof(SportsmanType)))
                {
                    Assert.Contains(tables.sportCostumes, c => c.sportsmanType == type && c.gender == gender && c.bodyPart == PersonAppearance.BodyPart.PartType.Torso);
                    Assert.Contains(tables.sportCostumes, c => c.sportsmanType == type && c.gender == gender && c.bodyPart == PersonAppearance.BodyPart.PartType.Legs);
                }
            }
        }

        [Fact]
        public void StyleAndCapacityTablesRiseInOrder()
        {
            // RoomCapacity walks both tables from the start and stops at the first larger row.
            for (int i = 1; i < tables.styleCapacity.Length; i++)
            {
                Assert.True(tables.styleCapacity[i].stylePoints > tables.styleCapacity[i - 1].stylePoints);
            }
            for (int i = 1; i < tables.capacityLevels.Length; i++)
            {
                Assert.True(tables.capacityLevels[i].level > tables.capacityLevels[i - 1].level);
            }
        }

        [Fact]
        public void SkipIsFreeOnlyWithinTheFreeSkipTime()
        {
            float free = tables.balanceData.Equipment.exerciseFreeSkipTime;
            float perBuck = tables.balanceData.Prices.skipSecondsPerFitbuck;

            Assert.Equal(0, DynamicPrice.GetSkipCost((int)free));
            Assert.Equal(1, DynamicPrice.GetSkipCostNoFree((int)free));
            Assert.Equal(2, DynamicPrice.GetSkipCost((int)perBuck + 1));
        }

        [Fact]
        public void CostAddsResourcesAndPricesThemInFitbucks()
        {
            var cost = new Cost { type = Cost.CostType.ResourcesOnly };
            cost.AddResource(ResourceType.Sport_01, 1);
            cost.AddResource(ResourceType.Sport_01, 2);

            Assert.Equal(3, cost.resources[ResourceType.Sport_01]);
            Assert.Equal(tables.balanceData.Storage.Resources[ResourceType.Sport_01].shop.bucks, Cost.RecourcePriceInFitbucks(ResourceType.Sport_01));
            Assert.Equal(0, Cost.RecourcePriceInFitbucks(ResourceType.Sport_09));
            int coinsPerBuck = tables.balanceData.Prices.coinsPerFitbuck;
            Assert.Equal(2, Cost.CoinsToFitBucks(coinsPerBuck + 1));
        }

        [Fact]
        public void ExerciseStatsSortHighestFirst()
        {
            var stats = new Data.Stats.ExerciseStats { cardio = 1, torso = 0, arms = 3, legs = 2 };

            var sorted = stats.GetSorted();

            Assert.Equal(new[] { (int)ExersiseType.Arms, (int)ExersiseType.Legs, (int)ExersiseType.Cardio, (int)ExersiseType.Torso },
                sorted.Select(s => s.statIndex).ToArray());
            Assert.Equal(3, sorted[0].statValue);
        }

        [Fact]
        public void AssistantSkillsComeFromItsSkillTypes()
        {
            var data = new PersonAssistantData(1, 1, "Club") { skillTypes = new[] { AssistantSkillType.SelfLevelUpExpReduce, AssistantSkillType.TrainTimeReduce } };

            var skills = data.skills;

            Assert.Equal(new[] { AssistantSkillType.TrainTimeReduce, AssistantSkillType.SelfLevelUpExpReduce }, skills.Select(s => s.effectType).ToArray());
        }

        [Fact]
        public void DestinationsToTheSamePlaceAreEqual()
        {
            Assert.True(new CharacterDestination(new RoomCoordinates(2, 3)) == new CharacterDestination(new RoomCoordinates(2, 3)));
            Assert.True(new CharacterDestination(new RoomCoordinates(2, 3)) != new CharacterDestination(new RoomCoordinates(3, 2)));
            Assert.True(new CharacterDestination("lobby") != new CharacterDestination(new RoomCoordinates(0, 0)));
            Assert.False(new CharacterDestination("lobby") == null);
        }

        [Fact]
        public void ConvertedPersonKeepsItsDataAndSavesAsItsOwnType()
        {
            var visitor = new PersonVisitorData(7, 100, "Club", null) { name = "Anna Smith", state = PersonState.Workout, workoutExercise = tables.exercises[1] };
            visitor.appearance.bodyType = PersonAppearance.BodyType.Fat;

            var sportsman = new PersonSportsmanData(visitor, SportsmanType.Sportsman_1);
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            string json = JsonConvert.SerializeObject(new List<PersonData> { sportsman }, settings);
            var back = (PersonSportsmanData)JsonConvert.DeserializeObject<List<PersonData>>(json, settings)[0];

            Assert.Equal(7, back.id);
            Assert.Equal("Anna Smith", back.name);
            Assert.Equal(PersonAppearance.BodyType.Fat, back.appearance.bodyType);
            Assert.Equal(SportsmanType.Sportsman_1, back.sportsmanType);
            Assert.True(back.isTraining);
            Assert.Equal(1, back.workoutExercise.id);
        }

        [Fact]
        public void StatisticsCountQuestsStatsAndExercises()
        {
            var data = new StatisticsData();
            data.quests.Add(Data.Quests.QuestType.Visitor);
            data.quests.Add(Data.Quests.QuestType.Visitor);
            data.stats.Add(ExersiseType.Arms, 3);
            data.stats.Add(ExersiseType.Arms, 2);
            data.exercises.Add(1, 1, 1);
            data.exercises.Add(1, 1, 1);
            data.exercises.Add(2, 1, 2);

            Assert.Equal(2, data.quests.completed[Data.Quests.QuestType.Visitor]);
            Assert.Equal(5, data.stats.points[ExersiseType.Arms]);
            Assert.Equal(2, data.exercises.entries.Count);
            Assert.Equal(2, data.exercises.entries[0].count);
        }
    }
}
