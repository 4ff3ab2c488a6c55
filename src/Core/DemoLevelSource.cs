namespace Core
{
    /// <summary>
    /// Where the demo mode loads its level from: the level shipped as a resource, or the save
    /// file.
    /// </summary>
    public enum DemoLevelSource
    {
        FromResource,
        FromFile
    }
}
