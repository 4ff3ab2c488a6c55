/*
 * Demo variant of the person manager: it creates visitors without a quest and rebuilds runtime
 * persons from saved data on load. CreateVisitor registers the new data in persistent storage,
 * builds the runtime PersonVisitor and schedules a save. OnLoaded maps each saved data record to a
 * runtime person by its concrete type. OnPostLoad then replays every person with zero elapsed
 * time, so the time passed since the save is ignored.
 */
using System;

using Data.Person;


namespace Logic.Persons.Facade
{
    [UnityEngine.AddComponentMenu("Kingdom/Logic/Persons/Facade/Logic Person Manager Demo")]
    [UnityEngine.DisallowMultipleComponent]
    public class LogicPersonManagerDemo : LogicPersonManagerBase
    {
	    [UnityEngine.Header("Visitors settings")]
		[UnityEngine.Tooltip("Visitors spawn rate (in seconds)")]
		public float visitorSpawnRate = 2.0f;

		public LogicPersonManagerDemo() : base()
        {
        }

        public override PersonVisitor CreateVisitor(string roomName, Person.EntranceMode entranceMode, string spawnZoneName)
        {
            int id = persons.ProposeKey();
            // The quest argument is null here, so demo visitors carry no visitor quest, unlike the
            // game manager, which builds one from the same id.
            var data = new PersonVisitorData(id, 100, roomName, null);
            persistentData.personsData.Add(data);

            RandomizeAppearance(ref data.appearance, PersonAppearance.ViewType.Gym);
            data.name = GenerateRandomName(data.appearance.gender, true);

			// Set after RandomizeAppearance, so every demo visitor ends up Fat whatever body type
			// was randomized.
			data.appearance.bodyType = PersonAppearance.BodyType.Fat;

			var person = new PersonVisitor(this, data);
            persons.Add(id, person);

            person.OnPostCreate(entranceMode, spawnZoneName);

            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return person;
        }

        public override void OnLoaded(bool success)
        {
            if(success)
            {
                // Sentenced records are dropped before runtime persons are built, so they are
                // never recreated.
                persistentData.personsData.RemoveAll(x => x.state == PersonState.Sentenced);

                foreach(var value in persistentData.personsData)
                {
                    value.exerciseEndTime = DateTime.MaxValue.ToUniversalTime(); // #Note: disable exercising to not lead to exercise because of time skip along with tutorial.

                    // Records of any other data type stay in personsData but get no runtime
                    // person.
                    if(value is PersonVisitorData)
                    {
                        var data = value as PersonVisitorData;
                        var visitor = new PersonVisitor(this, data);
                        persons.Add(data.id, visitor);
                    }
                    else if(value is PersonSportsmanData)
                    {
                        var data = value as PersonSportsmanData;
                        var sportsman = new PersonSportsman(this, data);
                        persons.Add(data.id, sportsman);
                    }
                    else if(value is PersonJuicerData)
                    {
                        var data = value as PersonJuicerData;
                        var person = new PersonJuicer(this, data);
                        persons.Add(data.id, person);
                    }
                    else if(value is Data.Person.PersonAssistantData)
                    {
                        var data = value as PersonAssistantData;
						var person = new PersonAssistant(this, data);
						persons.Add(data.id, person);
                    }
					else if(value is PersonAssistantClientData)
					{
						var data = value as PersonAssistantClientData;
						var person = new PersonAssistantClient(this, data);
						persons.Add(data.id, person);
					}
                }

                foreach(var person in persons.Values)
                {
                    person.OnLoaded();
                    // Any person whose state is Sentenced after its own OnLoaded raises
                    // cleanupSentenced.
                    if(person.data.state == PersonState.Sentenced)
                        cleanupSentenced = true;
                }
            }
            else
            {
                Reinit();
            }
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave)
        {
            foreach(var person in persons.Values)
            {
                // Passing TimeSpan.Zero instead of timePassedSinceSave makes each person resume as
                // if no time had passed.
                person.OnPostLoad(TimeSpan.Zero);
            }
        }
    }
}
