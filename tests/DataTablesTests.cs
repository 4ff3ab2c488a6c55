/*
 * Checks the shared game data tables and the small data types priced or built from them. It covers
 * estate types sharing the exercise table's row objects, skip and coin prices, adding resources to
 * a cost, and stat sorting. It also checks assistant skills, a JSON round trip of a converted
 * person, and statistics counters. Every test reads DataTables.instance, so the expected values
 * come from whatever balance data that instance has loaded.
 */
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
        /// <summary>
        /// Expression-bodied, so each use reads DataTables.instance again rather than keeping a
        /// copy.
        /// </summary>
        private static DataTables tables => DataTables.instance;

        [Fact]
        public void EstateTypesHoldTheExerciseTablesRows()
        {
            // Estate types name their exercises by id; they hold the exercise table's rows.
            foreach (var type in tables.estateTypes.Values)
                Assert.All(type.exercises, e => Assert.Same(tables.exercises[e.id], e));
        }

        [Fact]
        public void SkipIsFreeOnlyWithinTheFreeSkipTime()
        {
            float free = tables.balanceData.Equipment.exerciseFreeSkipTime;
            float perBuck = tables.balanceData.Prices.skipSecondsPerFitbuck;

            Assert.Equal(0, DynamicPrice.GetSkipCost((int)free));
            // Without the free rule, the free skip time is expected to fit within one fitbuck's
            // worth of seconds and cost exactly 1.
            Assert.Equal(1, DynamicPrice.GetSkipCostNoFree((int)free));
            // One second past a full fitbuck's block costs 2, so the cost rounds up per started
            // block: with 60 seconds per buck, 61 seconds cost 2.
            Assert.Equal(2, DynamicPrice.GetSkipCost((int)perBuck + 1));
        }

        [Fact]
        public void CostAddsResourcesAndPricesThemInFitbucks()
        {
            var cost = new Cost { type = Cost.CostType.ResourcesOnly };
            cost.AddResource(ResourceType.Sport_01, 1);
            cost.AddResource(ResourceType.Sport_01, 2);

            // Adding the same resource twice sums the amounts, 1 + 2 = 3, instead of replacing the
            // first.
            Assert.Equal(3, cost.resources[ResourceType.Sport_01]);
            // The price in fitbucks is expected to equal the shop bucks price of the resource's
            // storage entry in the balance data.
            Assert.Equal(tables.balanceData.Storage.Resources[ResourceType.Sport_01].shop.bucks, Cost.RecourcePriceInFitbucks(ResourceType.Sport_01));
            Assert.Equal(0, Cost.RecourcePriceInFitbucks(ResourceType.Sport_09));
            int coinsPerBuck = tables.balanceData.Prices.coinsPerFitbuck;
            // The conversion rounds up: with 100 coins per fitbuck, 101 coins need 2 fitbucks.
            Assert.Equal(2, Cost.CoinsToFitBucks(coinsPerBuck + 1));
        }

        [Fact]
        public void ExerciseStatsSortHighestFirst()
        {
            var stats = new Data.Stats.ExerciseStats { cardio = 1, torso = 0, arms = 3, legs = 2 };

            // Sorted by value, highest first: arms 3, legs 2, cardio 1, torso 0. Each entry's
            // statIndex is the ExersiseType cast to int.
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

            // The skills do not follow the order of skillTypes: TrainTimeReduce was listed second
            // but is expected first.
            Assert.Equal(new[] { AssistantSkillType.TrainTimeReduce, AssistantSkillType.SelfLevelUpExpReduce }, skills.Select(s => s.effectType).ToArray());
        }

        [Fact]
        public void ConvertedPersonKeepsItsDataAndSavesAsItsOwnType()
        {
            var visitor = new PersonVisitorData(7, 100, "Club", null) { name = "Anna Smith", state = PersonState.Workout, workoutExercise = tables.exercises[1] };
            visitor.appearance.bodyType = PersonAppearance.BodyType.Fat;

            // Built from the visitor, the sportsman is expected to carry over its id, name,
            // appearance and workout exercise.
            var sportsman = new PersonSportsmanData(visitor, SportsmanType.Sportsman_1);
            // With TypeNameHandling.Auto, Json.NET writes a $type for a list element whose runtime
            // type differs from the declared PersonData. That makes the cast below succeed after
            // reading it back.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            string json = JsonConvert.SerializeObject(new List<PersonData> { sportsman }, settings);
            var back = (PersonSportsmanData)JsonConvert.DeserializeObject<List<PersonData>>(json, settings)[0];

            Assert.Equal(7, back.id);
            Assert.Equal("Anna Smith", back.name);
            Assert.Equal(PersonAppearance.BodyType.Fat, back.appearance.bodyType);
            Assert.Equal(SportsmanType.Sportsman_1, back.sportsmanType);
            // The visitor was in the Workout state, which is expected to read back as isTraining
            // on the sportsman.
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
            // Two adds with identical arguments merge into one entry with count 2, and the add
            // with different arguments makes a second entry.
            data.exercises.Add(1, 1, 1);
            data.exercises.Add(1, 1, 1);
            data.exercises.Add(2, 1, 2);

            Assert.Equal(2, data.quests.completed[Data.Quests.QuestType.Visitor]);
            // Stat points for the same type accumulate: 3 + 2 = 5.
            Assert.Equal(5, data.stats.points[ExersiseType.Arms]);
            Assert.Equal(2, data.exercises.entries.Count);
            Assert.Equal(2, data.exercises.entries[0].count);
        }
    }
}
