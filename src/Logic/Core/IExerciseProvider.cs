using Data;

namespace Logic.Core
{
    /// <summary>
    /// Looks up the shared exercise definition by id (save data stores exercises as ids).
    /// </summary>
    public interface IExerciseProvider
    {
        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        Exercise GetExercise(int id);
    }
}
