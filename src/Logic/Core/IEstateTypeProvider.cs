using Data.Estate;

namespace Logic.Core
{
    /// <summary>
    /// Looks up the shared estate type definition by id (save data stores estate types as ids).
    /// </summary>
    public interface IEstateTypeProvider
    {
        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        EstateType GetEstateType(int id);
    }
}
