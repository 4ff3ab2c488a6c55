/*
 * Wraps one name string, the value type of the data tables' name dictionaries.
 */
namespace Data.Person
{
    public class PersonName
    {
        public string name;
    }
}
