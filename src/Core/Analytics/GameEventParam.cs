namespace Core.Analytics
{
    /// <summary>
    /// One named parameter of a detailed game event.
    /// </summary>
    public struct GameEventParam
    {
        public string name;
        public string value;

        public GameEventParam(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
