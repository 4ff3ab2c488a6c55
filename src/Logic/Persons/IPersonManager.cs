using System.Collections.Generic;
using Data;
using Data.Person;
using Logic.Assistants.Facade;
using Logic.Core;
using Logic.Estate;

namespace Logic.Persons
{
    /// <summary>
    /// The person manager as persons, tasks and the other logic parts see it: the persons by id,
    /// their state changes, selection, creation of assistants and their clients, conversions.
    /// </summary>
    public interface IPersonManager
    {
        IGameCore gameCore { get; }
        IDictionary<int, Person> persons { get; }
        LogicAssistants assistants { get; }
        IdleSettings idleSettings { get; }
        int sportsmenCapacityLevel { get; set; }
        int selectedCharacterId { get; }

        /// <summary>
        /// Null when no person has the id.
        /// </summary>
        Person GetPerson(int id);
        PersonAssistant[] GetAssistants();

        void SetCharacterState(Person person, PersonState state);
        bool SelectCharacterRequest(int id);
        void DeselectCharacterIfSelectedRequest(int id);
        void KillCharacterRequest(int id);
        void UseEquipmentRequest(Person person, Equipment equipment, Exercise exercise);
        void UpdateSportsmanAppearance(ref PersonAppearance appearance, SportsmanType sportsmanType);
        string GenerateRandomName(PersonAppearance.Gender gender, bool unique = true);

        PersonVisitor CreateVisitor(string roomName, Person.EntranceMode entranceMode, string spawnZoneName = null);
        PersonPasserby CreatePasserby(string roomName, Person.EntranceMode entranceMode, string spawnZoneName = null);
        int CreateAssistant(PersonAppearance apperance, string assistantName);
        int CreateTmpAssistant(PersonAppearance appearance);
        int CreateAssistantClient(PersonAppearance.Gender gender, string clientName, string assistantName);
        PersonJuicer BecameJuicer(PersonVisitor visitor, string roomName, Person.EntranceMode entranceMode);
    }
}
