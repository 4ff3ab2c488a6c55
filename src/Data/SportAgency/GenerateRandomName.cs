/*
 * Delegate producing a random name for a gender, unique unless the caller passes false.
 */
using static Data.Person.PersonAppearance;


namespace Data.SportAgency
{
    public delegate string GenerateRandomName(Gender gender, bool unique = true);
}
