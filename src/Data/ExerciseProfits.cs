namespace Data
{
    /// <summary>
    /// What one finished exercise earns.
    /// </summary>
    public class ExerciseProfits
    {
        public int coins;
    }
}
