namespace Logic.Serialization
{
    /// <summary>
    /// A persistent object with several positions, each saved as its own entry under the
    /// propertyName it has at that position.
    /// </summary>
    public interface IPersistentMulti : IPersistent
    {
        /// <summary>
        /// Goes back to the first position.
        /// </summary>
        void Reset();

        /// <summary>
        /// Goes to the next position; false when there is none.
        /// </summary>
        bool MoveNext();
    }
}
