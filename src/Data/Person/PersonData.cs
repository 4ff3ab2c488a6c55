/*
 * Holds one person's saved state, from identity and appearance to position and the current
 * workout, written and read as JSON. The computed state flags are JsonIgnore, so only the fields
 * are saved. A new person gets an id, level, room and a UTC spawn time. Subclasses either copy an
 * existing person through the protected copy constructor or are created empty by the JSON loader,
 * which then fills the fields.
 */
using System;
using Data.Estate;
using Data.Room;
using Newtonsoft.Json;

namespace Data.Person
{
    /// <summary>
    /// The saved state of one person. Subclasses add what each person type keeps.
    /// </summary>
    public class PersonData
    {
        /// <summary>
        /// -1 marks no person; it is the default id here and the "none" value for person ids in
        /// other classes.
        /// </summary>
        public const int InvalidId = -1;

        public int id = InvalidId;
        public string name;
        public int level;
        public PersonState state = PersonState.Idle;
        public PersonAppearance appearance;
        public string roomName;
        public RoomCoordinates position;
        public float heading;
        public int workoutEquipmentId = EquipmentData.InvalidId;
        public Exercise workoutExercise;
        public float exerciseTotalTime;
        // MinValue means no exercise timer.
        public DateTime exerciseEndTime = DateTime.MinValue;
        public DateTime spawnTime;

        [JsonIgnore]
        public bool isSelectable
        {
            get
            {
                return state == PersonState.Idle || state == PersonState.WorkoutPending ||
                       state == PersonState.Workout || state == PersonState.ExerciseComplete;
            }
        }

        [JsonIgnore]
        public bool isTraining
        {
            get { return state == PersonState.Workout; }
        }

        [JsonIgnore]
        public bool isNotLeavingOrDead
        {
            // False only in Leaving and Sentenced; every other state, Entering and InQueue
            // included, counts as present.
            get { return state != PersonState.Leaving && state != PersonState.Sentenced; }
        }

        public PersonData(int id, int level, string roomName)
        {
            this.id = id;
            this.level = level;
            this.roomName = roomName;
            // Set from UtcNow only here; the other constructors copy it or leave it to the loader.
            spawnTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Copies every field of another person's data, for a person converted to another type.
        /// </summary>
        protected PersonData(PersonData other)
        {
            // Copies field by field: workoutExercise and the bodyParts array inside appearance
            // stay shared with the source.
            id = other.id;
            name = other.name;
            level = other.level;
            state = other.state;
            appearance = other.appearance;
            roomName = other.roomName;
            position = other.position;
            heading = other.heading;
            workoutEquipmentId = other.workoutEquipmentId;
            workoutExercise = other.workoutExercise;
            exerciseTotalTime = other.exerciseTotalTime;
            exerciseEndTime = other.exerciseEndTime;
            spawnTime = other.spawnTime;
        }

        /// <summary>
        /// Json.NET uses this constructor, so the field initializers (id -1, state Idle, no
        /// equipment) hold for any key missing from the saved JSON.
        /// </summary>
        [JsonConstructor]
        protected PersonData()
        {
        }
    }
}
