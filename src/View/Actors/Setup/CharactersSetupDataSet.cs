using UnityEngine;

namespace View.Actors.Setup
{
    /// <summary>
    /// Every character kind; the first entry whose key matches a person is used.
    /// </summary>
    public class CharactersSetupDataSet : ScriptableObject
    {
        public CharacterSetupData[] charactersSetupData;
    }
}
