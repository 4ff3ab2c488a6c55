/*
 * Character queries and requests for presenters and views; BasePresentationFacade looks the
 * implementation up among the components on its own object and caches it.
 */
using UnityEngine;
using View.Actors;

namespace Presentation.Providers
{
    /// <summary>
    /// Character selection, actors and portraits, for presenters and views.
    /// </summary>
    public interface ICharacterInteractionProvider
    {
        event OnCharacterSelected onCharacterSelected;
        event OnCharacterDeselected onCharacterDeselected;

        /// <summary>
        /// The equipment selector treats PersonData.InvalidId here as no character selected.
        /// </summary>
        int selectedCharacterId { get; }

        ICharacterActor GetCharacterActor(int id);
        GameObject GetPortraitForCharacter(int id, out Bounds portraitHeadBounds);
        bool SelectCharacter(int id);
        void DeselectCharacter(int id);
    }
}
