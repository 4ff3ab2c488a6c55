/*
 * Computes a room's style points and derives its style level, visitor capacity and progress-bar
 * figures from them. Style points come from the room's decor and door equipment plus
 * per-expand-level bonuses from the expand table. The other methods then walk the style-capacity
 * and capacity-level tables, and they rely on those tables being in ascending order. Most methods
 * return 0 when no room data has been loaded.
 */
using System.Collections.Generic;
using Data;
using Data.Estate;
using Logic.Core;
using Data.Room;


namespace Logic.Rooms
{
	public class RoomCapacity
	{
		/// <summary>
		/// Supplies the equipment list and the player profile that the style and capacity queries
		/// read.
		/// </summary>
		private IGameCore gameCore;
		/// <summary>
		/// Holds per-room data keyed by room name; a null roomsData makes most queries return 0.
		/// </summary>
		private RoomsPersistentData persistentData;

		public RoomCapacity(IGameCore gameCore, RoomsPersistentData persistentData)
		{
			this.gameCore = gameCore;
			this.persistentData = persistentData;
		}

		// Stylepoints from equipment and expand level
		public int GetTotalStylePoints(string roomName, int expandLevel = -1)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			int stylePoints = 0;
			foreach (KeyValuePair<int, Estate.Equipment> data in gameCore.equipmentManager.equipment)
			{
				// Only equipment placed in this room counts, and only if its item type is Decor or
				// Door and its affectsStyle flag is set.
				if (data.Value.data.roomName == roomName && (data.Value.data.estateType.itemType == EstateType.Subtype.Decor || data.Value.data.estateType.itemType == EstateType.Subtype.Door) && data.Value.data.affectsStyle)
				{
					stylePoints += data.Value.data.estateType.style;
				}
			}
			if (persistentData.roomsData.TryGetValue(roomName, out RoomData roomData))
			{
				Dictionary<RoomExpandInfo.Key, RoomExpandInfo> expandInfo = DataTables.instance.expand;
				// A positive expandLevel overrides the stored one, while 0 or the default -1 uses
				// the room's saved level. Entries 0 to level-1 are summed, so level 3 adds the
				// bonuses of entries 0, 1 and 2. A room missing from roomsData gets equipment
				// points only.
				int level = expandLevel <= 0 ? roomData.expandLevel : expandLevel;
				for (int i = 0; i < level; i++)
				{
					stylePoints += GetStyleAtExpandLevel(roomName, i);
				}
			}
			return stylePoints;
		}

		private int GetStyleAtExpandLevel(string roomName, int expandLevel)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			Dictionary<RoomExpandInfo.Key, RoomExpandInfo> expandInfo = DataTables.instance.expand;
			RoomExpandInfo info = null;
			// Looks up the entry keyed by level and room; a level without an entry adds no style.
			if (expandInfo.TryGetValue(RoomExpandInfo.CreateKey(expandLevel, roomName), out info))
			{
				return info.addStyle;
			}
			return 0;
		}

		public int GetStylePointsNextExpandLevel(string roomName)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			if (persistentData.roomsData.TryGetValue(roomName, out RoomData roomData))
			{
				// Totals cover only the levels below the stored one, so the entry at the stored
				// level is the bonus the next expansion would add.
				return GetStyleAtExpandLevel(roomName, roomData.expandLevel);
			}
			return 0;
		}

		public int GetTotalExpandStylePoints(string roomName)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			if (persistentData.roomsData.TryGetValue(roomName, out RoomData roomData))
			{
				int stylePoints = 0;
				// Uses the same expand-level sum as GetTotalStylePoints, without the equipment
				// points.
				for (int i = 0; i < roomData.expandLevel; i++)
				{
					stylePoints += GetStyleAtExpandLevel(roomName, i);
				}
				return stylePoints;
			}
			return 0;
		}

		// Max stylepoints for current level
		public int GetMaxStylePoints(string roomName, int expandLevel = -1)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			// Always uses the room's saved expand level, then returns the threshold for the
			// resulting style level.
			int styleLevel = GetStyleLevel(GetTotalStylePoints(roomName, -1));
			return GetMaxStylePointsForLevel(styleLevel);
		}

		public int GetNormalStylePoints(string roomName, int overloadStylePoints=-1)
		{
			// A non-negative overload replaces the room total, so callers can preview a value.
			int max = overloadStylePoints >= 0 ? overloadStylePoints : GetTotalStylePoints(roomName, -1);
			StyleCapacity[] styleCapacity = DataTables.instance.styleCapacity;
			int start = 0;
			// start ends as the highest threshold not above max. With thresholds 0, 10 and 25 and
			// max 17, start is 10 and the result is 7, the points earned within the current band.
			foreach (StyleCapacity capacity in styleCapacity)
			{
				if (max < capacity.stylePoints)
				{
					break;
				}
				start = capacity.stylePoints;
			}
			return max - start;
		}

		public int GetNormalStylePointsMax(string roomName, int overloadStylePoints=-1)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			int max = overloadStylePoints >= 0 ? overloadStylePoints : GetTotalStylePoints(roomName, -1);
			int start = 0;
			int end = 0;
			StyleCapacity[] capacities = DataTables.instance.styleCapacity;
			foreach (StyleCapacity capacity in capacities)
			{
				// end becomes the first threshold above max, or the last one if max passes them
				// all. With thresholds 0, 10 and 25 and 17 points, end 25 minus start 10 gives 15,
				// the size of the band. At 30 points both are 25 and the result is 0.
				end = capacity.stylePoints;
				if (max < capacity.stylePoints)
				{
					break;
				}
				start = capacity.stylePoints;
			}
			return end - start;
		}
		/**
		 * Get the Style Point of the next level
		 */
		public int GetStylePointsMax(string roomName, int overloadStylePoints = -1)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			int stylePoints = overloadStylePoints >= 0 ? overloadStylePoints : GetTotalStylePoints(roomName, -1);
			int result = 0;
			StyleCapacity[] capacities = DataTables.instance.styleCapacity;
			foreach (StyleCapacity styleCapacity in capacities) {
				// Returns the first threshold above the points, or the last threshold once all are
				// reached. With 0, 10 and 25 and 17 points that is 25; an empty table gives 0.
				result = styleCapacity.stylePoints;
				if (stylePoints < styleCapacity.stylePoints) {
					break;
				}
			}
			return result;
		} 

		public int GetStyleCapacity(string roomName)
		{
			if (persistentData.roomsData == null)
			{
				return 0;
			}
			if (persistentData.roomsData.ContainsKey(roomName))
			{
				// Player levels 1 and 2 get fixed capacities of 1 and 2 regardless of style.
				if (gameCore.playerProfile.level == 1) {
					return 1;
				}
				if (gameCore.playerProfile.level == 2) {
					return 2;
				}
				int stylePoints = GetTotalStylePoints(roomName, -1);
				int styleLevel = GetStyleLevel(stylePoints);
				return GetCapacityByStyleLevel(styleLevel);
			}
			return 0;
		}

		public int GetStyleLevelForNextVisitor(int curStylePoints, string roomName)
		{
			int styleLevel = GetStyleLevel(curStylePoints);
			int capacity = GetCapacityByStyleLevel(styleLevel);
			
			CapacityLevels[] capacities = DataTables.instance.capacityLevels;
			foreach (CapacityLevels level in capacities)
			{
				// Returns the first capacity row, in table order, that is both above the current
				// style level and raises capacity; 0 means there is no further gain.
				if (level.level > styleLevel && level.capacity > capacity) return level.level;
			}

			return 0;
		}

		public int GetMaxStylePointsForLevel(int level)
		{
			int prevStyle = 0;
			foreach (StyleCapacity capacity in DataTables.instance.styleCapacity) {
				// Returns the stylePoints of the last row whose level is not above the given
				// level. With rows (1, 0), (2, 10), (3, 25) and level 2, that is 10.
				if (capacity.level > level)
					return prevStyle;
				prevStyle = capacity.stylePoints;
			}

			return prevStyle;
		}

		public int GetStyleLevel(int stylePoints)
		{
			int result = 0;
			StyleCapacity[] styleCapacity = DataTables.instance.styleCapacity;
			foreach (StyleCapacity capacity in styleCapacity)
			{
				result = capacity.level;
				// The level is taken before the check, so the row that first exceeds the points
				// decides. Rows (1, 0), (2, 10), (3, 25) with 17 points give 3, and points at or
				// past 25 also give 3. An empty table gives 0.
				if (capacity.stylePoints > stylePoints)
				{
					break;
				}
			}
			return result;
		}

		public int GetCapacityByStyleLevel(int level)
		{
			int result = 0;
			CapacityLevels[] levels = DataTables.instance.capacityLevels;
			foreach (CapacityLevels capacity in levels)
			{
				// Keeps the capacity of the last row whose level is at or below the given level; a
				// level below the first row, or an empty table, gives 0.
				if (level < capacity.level)
				{
					break;
				}
				result = capacity.capacity;
			}
			return result;
		}

		public int GetFirstExpandLevel(string roomName)
		{
			if (roomName == null || gameCore == null)
			{
				return 0;
			}
			Dictionary<RoomExpandInfo.Key, RoomExpandInfo> expandInfo = DataTables.instance.expand;
			if (expandInfo == null)
			{
				return 0;
			}
			RoomExpandInfo info = null;
			// Reads the unlock level from the expand entry keyed 1 for this room. A null name,
			// core or table, or no such entry, returns 0.
			if (expandInfo.TryGetValue(RoomExpandInfo.CreateKey(1, roomName), out info))
			{
				return info.unlockLevel;
			}
			return 0;
		}
	}
}
