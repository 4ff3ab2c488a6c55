namespace View.Actors
{
    /// <summary>
    /// How the actors of a room are drawn; Hidden moves them to the "Hidden" layer.
    /// </summary>
    public enum DisplayMode
    {
        visible = 0,
        Hidden
    }
}
