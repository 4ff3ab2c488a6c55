using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Encapsulates the access to events in GPG.
	/// </summary>
	public interface IEventsClient
	{
		/// <summary>
		/// Gets all events related to the player.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="callback">Callback.</param>
		void FetchAllEvents(DataSource source,
                            System.Action<ResponseStatus, List<IEvent>> callback);

		/// <summary>
		/// Gets a single event by id.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="eventId">Event id.</param>
		/// <param name="callback">Callback.</param>
		void FetchEvent(DataSource source,
		                string eventId,
                        System.Action<ResponseStatus, IEvent> callback);

		/// <summary>
		/// Increments the event with the given value
		/// </summary>
		/// <param name="eventId">The id of the event</param>
		/// <param name="stepsToIncrement">The number to increment</param>
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}

    /// <summary>
    /// Events may be visible or hidden (passed over in the game).  This is
    /// specified at the events creation.
    /// </summary>
	public enum EventVisibility {
		/// <summary>
        /// The event is hidden until the users finds it in game.
        /// </summary>
		Hidden = 1,
		
		/// <summary>
        /// The event is visible.  EventVisibilty means that the event will
        /// appear not only in the quests and events interfaces, but also on
        /// the player profile page.
        /// </summary>
        Revealed = 2
    }
}
