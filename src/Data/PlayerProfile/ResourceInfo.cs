namespace Data.PlayerProfile
{
    /// <summary>
    /// The texts of a resource (localization keys).
    /// </summary>
    public class ResourceInfo
    {
        public ResourceType resourceId;
        public string resourceNameLocId;
        public string resourceDescriptiontLocId;
    }
}
