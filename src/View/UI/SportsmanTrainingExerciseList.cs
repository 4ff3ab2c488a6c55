using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The exercise items of the sportsman training window.
    /// </summary>
    public class SportsmanTrainingExerciseList : UIViewSubList<SportsmanTrainingExerciseItem>
    {
    }
}
