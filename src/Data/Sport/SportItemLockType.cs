namespace Data.Sport
{
    /// <summary>
    /// none is zero, so a default SportItemLocktype value means no lock applies.
    /// </summary>
    public enum SportItemLocktype
    {
        // all good, no lock conditions
        none,

        // user needs to gain more experience / reach higher level
        userHaveSmallLevel,

        // isn't accessible now (actual for SportsmenAgency items={sportsmen})
        waitCooldown,

        // isn't accessible now (actual for SportsmenAgency items={sportsmen})
        fullStorage,

        // contain room locked itself
        sportRoomLocked,
    }
}
