using System;

namespace Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// Thrown by a claim whose reward does not fit in the player's storage; nothing is claimed.
    /// </summary>
    public class NeedMoreStorageException : Exception
    {
        public NeedMoreStorageException(int needed) : base("Storage needs room for " + needed + " more")
        {
        }
    }
}
