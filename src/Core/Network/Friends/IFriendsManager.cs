/*
 * Contract for a friends service that starts in-game jobs, cancels them all, and delivers friend
 * lists through a callback.
 */
using System.Collections.Generic;


namespace Core.Network.Friends
{
    public delegate void OnGetFriendsFinished(List<Friend> friends);

    public interface IFriendsManager
    {
        void StartInGameJobs();
        void CancelAllInGameOperations();
        void GetFriendsList(OnGetFriendsFinished onComplete);
    }
}
