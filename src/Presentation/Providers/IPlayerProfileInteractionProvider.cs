using Logic.PlayerProfile;

namespace Presentation.Providers
{
    /// <summary>
    /// The player's money and storage as the views show them, and the storage-full warning.
    /// </summary>
    public interface IPlayerProfileInteractionProvider
    {
        int coins { get; }
        IPlayerProfileStorage storage { get; }

        void WarnStorageIsFull(bool showWarningFirst);
    }
}
