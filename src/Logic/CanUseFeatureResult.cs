/*
 * Carries the outcome of a feature-availability check as a result type plus a level, which stays 0
 * unless the two-argument constructor sets it.
 */
namespace Logic
{
    public struct CanUseFeatureResult
    {
        public enum ResultType
        {
            DependencyLocked,
            LockedNeededLevel,
            Locked,
            Pending,
            CanUse
        } 

        public ResultType type;
        public int level;

        public CanUseFeatureResult(ResultType type, int level)
        {
            this.type = type;
            this.level = level;
        }

        public CanUseFeatureResult(ResultType type)
        {
            this.type = type;
            this.level = 0;
        }

        /// <summary>
        /// True only for CanUse, so Pending and every locked type count as unusable.
        /// </summary>
        public bool canUse
        {
            get { return this.type == ResultType.CanUse; }
        }
    }
}
