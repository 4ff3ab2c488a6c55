using System;

namespace Logic.Serialization
{
    /// <summary>
    /// A component whose state SaveGame writes under propertyName, as an object of propertyType.
    /// </summary>
    public interface IPersistent
    {
        string propertyName { get; }
        Type propertyType { get; }

        /// <summary>
        /// Takes the loaded object; false when it cannot be used, which fails the load.
        /// </summary>
        bool Deserialize(object obj);
        object Serialize();

        /// <summary>
        /// Sets up fresh data: on a fresh start, or when the save holds no entry for this one.
        /// </summary>
        void InitDefaultData();
        void OnPreLoad();
        void OnLoaded(bool success);
        void OnPostLoad(TimeSpan timePassedSinceSave);
        void OnLoadSkipped();
    }
}
