/*
 * Saved state of all persons, together with the sportsmen storage level.
 */
using System.Collections.Generic;


namespace Data.Person
{
    public struct PersonsPersistentData
    {
        // persons (trainer) collection
        public List<PersonData> personsData;

        public int sportsmenStorageLevel;
    }
}
