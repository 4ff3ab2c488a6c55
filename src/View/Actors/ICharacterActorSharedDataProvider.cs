using UnityEngine;

namespace View.Actors
{
    /// <summary>
    /// Data the character actors share: selection cursors and the other actors.
    /// </summary>
    public interface ICharacterActorSharedDataProvider : IActorSharedDataProvider
    {
        GameObject GetCursorObject(CharacterCursorType type);
        ICharacterActor GetActor(int id);
    }
}
