namespace Data.Estate
{
    /// <summary>
    /// Idle is zero, so a default EquipmentState is Idle, not Locked or Broken.
    /// </summary>
    public enum EquipmentState
    {
        Idle,
        ShopMode,

        // Delivered to the equipment, but wasn't started yet
        WorkPending,
        // Currently working
        Working,
        // Finished working, but waits to be used or auto-used later
        Waiting,
        Repairing,
        Assembling,
        AssemblyComplete,
        // Finished, but need to be repaired
        Broken,
        Locked,
    }
}
