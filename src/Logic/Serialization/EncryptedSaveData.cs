using System;
using System.Collections.Generic;

namespace Logic.Serialization
{
    public static class K
    {
        public static readonly byte[] sgs = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    }

	/// <summary>
	/// A multiple persistent iterator which returns all objects identified as persistent.
	/// A multi object is reset and returned once for each of its positions.
	/// </summary>
	/// <remarks>
	/// <example>
	/// <code>
	///  Item someItem = ...;
	///  foreach (IPersistent persistent in PersistentMultiIterator.Iterator(new IPersistent[] {someItem}))
	///      Write(persistent.propertyName, persistent.Serialize());
	/// </code>
	/// </example>
	/// </remarks>
	public static class PersistentMultiIterator
	{
		/// <summary>
		/// Yields each object once, except IPersistentMulti objects, which are reset and yielded
		/// once per position; the same instance is returned each time, so a caller must use it
		/// before advancing. A null list yields nothing.
		/// </summary>
		public static IEnumerable<IPersistent> Iterator(IPersistent[] persistentList)
		{
			if (persistentList != null)
			{
				foreach (IPersistent persistent in persistentList)
				{
					IPersistentMulti multi = persistent as IPersistentMulti;
					if (multi != null)
					{
						multi.Reset();
						// do-while yields the first position before MoveNext, so a multi object is
						// always returned at least once.
						do
						{
							yield return multi;
						}
						while (multi.MoveNext());
					}
					else
					{
						yield return persistent;
					}
				}
			}
		}
	}

    /// <summary>
    /// Stores the save time and the serialization version used to write the data.
    /// </summary>
    public struct SaveGameDataHeader
    {
        public DateTime saveDate;
        public Int32 serializationVersion;

        public SaveGameDataHeader(DateTime saveDate, int serializationVersion)
        {
            this.saveDate = saveDate;
            this.serializationVersion = serializationVersion;
        }
    }
}
