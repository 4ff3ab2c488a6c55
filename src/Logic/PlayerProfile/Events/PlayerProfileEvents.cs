/*
 * Declares the player profile event types. Each nests a Delegate, hidden with new, whose
 * parameters match the generic arguments, so senders and listeners share one signature.
 */
using Core.EventSystem;

namespace Logic.PlayerProfile.Events
{
	public class PlayerProfileUpdatedEvent : StaticEvent<PlayerProfileUpdatedEvent.Delegate>
	{
		public new delegate void Delegate();
	}

	public class LevelUpEvent : StaticEvent<LevelUpEvent.Delegate, int>
	{
		public new delegate void Delegate(int lvl);
	}

	public class NewDayEvent : StaticEvent<NewDayEvent.Delegate, int>
	{
		public new delegate void Delegate(int days);
	}

	public class DailyBonusClaimed : StaticEvent<DailyBonusClaimed.Delegate>
	{
		public new delegate void Delegate();
	}

	/// <summary>
	/// Carries the stored total, the capacity and their ratio together.
	/// </summary>
	public class StorageUpdatedEvent : StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>
	{
		public new delegate void Delegate(int countTotal, int capacity, float capacityRatio);
	}
}
