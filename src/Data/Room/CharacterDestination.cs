/*
 * Builds an immutable target for a character in one of four modes. Each constructor fills only its
 * own mode's fields and leaves the rest at their defaults. Equality compares every field, unused
 * ones included, while the hash mixes only a subset of them, so equal destinations always hash
 * alike.
 */
namespace Data.Room
{
    /// <summary>
    /// Where a character goes or looks: room coordinates, a room zone, a piece of equipment or
    /// another character. Two destinations are equal when they name the same place.
    /// </summary>
    public class CharacterDestination
    {
        public enum Mode
        {
            Coordinates,
            Zone,
            Equipment,
            Character
        }

        // The zone that covers the whole room.
        public static readonly string wholeRoom = "room";

        /// <summary>
        /// Every field is readonly, so a destination's hash cannot change while it is stored in a
        /// set or dictionary.
        /// </summary>
        public readonly Mode mode;
        public readonly RoomCoordinates coordinates;
        public readonly float heading;
        public readonly string zoneName;
        /// <summary>
        /// Unused fields keep these defaults (-1 style ids and tier), so destinations of other
        /// modes still compare equal on them.
        /// </summary>
        public readonly int equipmentId = Estate.EquipmentData.InvalidId;
        public readonly int exerciseTier = -1;
        public readonly int characterId = Person.PersonData.InvalidId;
        public readonly float distance;

        public CharacterDestination(RoomCoordinates coordinates) : this(coordinates, 0f)
        {
        }

        public CharacterDestination(RoomCoordinates coordinates, float heading)
        {
            mode = Mode.Coordinates;
            this.coordinates = coordinates;
            this.heading = heading;
        }

        public CharacterDestination(string zoneName)
        {
            mode = Mode.Zone;
            this.zoneName = zoneName;
        }

        /// <summary>
        /// Keeps only the equipment id, so equality never depends on the Equipment object.
        /// </summary>
        public CharacterDestination(Logic.Estate.Equipment equipment, int exerciseTier)
        {
            mode = Mode.Equipment;
            equipmentId = equipment.id;
            this.exerciseTier = exerciseTier;
        }

        public CharacterDestination(Person.Info.IPersonInfo person) : this(person, 0f)
        {
        }

        /// <summary>
        /// Keeps the person's id and the given distance; the person object itself is not retained.
        /// </summary>
        public CharacterDestination(Person.Info.IPersonInfo person, float distance)
        {
            mode = Mode.Character;
            characterId = person.id;
            this.distance = distance;
        }

        public static bool operator ==(CharacterDestination a, CharacterDestination b)
        {
            // The same reference, both null included, is equal; exactly one null is unequal.
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            // Floats are compared exactly, so headings of 0.5 and 0.50001 make two destinations
            // differ.
            return a.mode == b.mode && a.coordinates == b.coordinates && a.heading == b.heading &&
                   a.zoneName == b.zoneName && a.equipmentId == b.equipmentId &&
                   a.exerciseTier == b.exerciseTier && a.characterId == b.characterId &&
                   a.distance == b.distance;
        }

        public static bool operator !=(CharacterDestination a, CharacterDestination b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // obj as CharacterDestination yields null for any other type, and this is never null,
            // so such objects compare unequal.
            return this == obj as CharacterDestination;
        }

        public override int GetHashCode()
        {
            // * binds tighter than ^, so for equipment 5 and no character this mixes 5*31 = 155
            // with -1*17 = -17. Heading, tier and distance are left out, which still keeps equal
            // objects hashing alike.
            return (int)mode ^ coordinates.GetHashCode() ^ (zoneName != null ? zoneName.GetHashCode() : 0) ^
                   equipmentId * 31 ^ characterId * 17;
        }
    }
}
