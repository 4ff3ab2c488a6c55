namespace Data.Person.Info
{
    /// <summary>
    /// Read-only view of a person for the presentation.
    /// </summary>
    public interface IPersonInfo
    {
        int id { get; }
        string name { get; }
        PersonState state { get; }
        string roomName { get; }
        PersonAppearance appearance { get; }
        int workoutEquipmentId { get; }
    }
}
