namespace Data.BalanceData
{
    /// <summary>
    /// Navigation priority deltas of the characters' moves, and the juicer's speed-up.
    /// </summary>
    public class MovementBalance
    {
        public int enteringRoomPriorityDelta;
        public int moveInQueuePriorityDelta;
        public int leavingRoomPriorityDelta;
        public int passerbyWalkingPriorityDelta;
        public int moveToEquipmentPriorityDelta;
        public int moveToEquipmentToWorkPriorityDelta;
        public int idleMovePriorityDelta;
        public int movePriorityDelta;
        // Seconds a juicer runs before walking again.
        public float temporarySpeedUpDuration;
    }
}
