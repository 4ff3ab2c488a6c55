namespace View.Actors
{
    /// <summary>
    /// Which selection cursor is put under a selected character.
    /// </summary>
    public enum CharacterCursorType
    {
        Visitor = 0,
        Assistant,
        Sportsman
    }
}
