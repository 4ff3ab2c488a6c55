namespace Core
{
    /// <summary>
    /// The modes the app runs in; each has its own scene.
    /// </summary>
    public enum GameMode
    {
        MainGame,
        Demo
    }
}
