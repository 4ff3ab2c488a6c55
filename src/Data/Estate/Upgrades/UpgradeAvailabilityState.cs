/*
 * Upgrade availability, first at feature level, then at equipment level.
 */
namespace Data.Estate.Upgrades
{
    public enum UpgradeAvailabilityState
    {
        FeatureUnavailable,
        FeatureAvailable,

        EquipmentLocked,
        EquipmentAvailable,
        EquipmentFull
    }
}
