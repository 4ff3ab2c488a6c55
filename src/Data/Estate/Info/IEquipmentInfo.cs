namespace Data.Estate.Info
{
    /// <summary>
    /// Read-only view of a placed piece of equipment for the presentation.
    /// </summary>
    public interface IEquipmentInfo
    {
        int id { get; }
        EstateType estateType { get; }
        EstateInteractionState state { get; }
    }
}
