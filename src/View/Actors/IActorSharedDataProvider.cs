namespace View.Actors
{
    /// <summary>
    /// Marks the owner that creates actors and hands them shared data.
    /// </summary>
    public interface IActorSharedDataProvider
    {
    }
}
