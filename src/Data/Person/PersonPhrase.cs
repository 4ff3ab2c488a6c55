/*
 * Holds the text of one entry in the data tables' personsPhrases array.
 */
namespace Data.Person
{
    public class PersonPhrase
    {
        public string phrase_text;
    }
}
