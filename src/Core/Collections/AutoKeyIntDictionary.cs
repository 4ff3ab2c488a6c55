using System.Collections.Generic;

namespace Core.Collections
{
    /// <summary>
    /// A dictionary keyed by int that proposes free keys. A proposed key is only taken once it is
    /// added; keys count up from 0, so a removed key is not proposed again soon after.
    /// </summary>
    public class AutoKeyIntDictionary<T> : Dictionary<int, T>
    {
        private int nextKey;

        public AutoKeyIntDictionary(int capacity)
            : base(capacity)
        {
        }

        public int ProposeKey()
        {
            while (ContainsKey(nextKey))
                nextKey = nextKey == int.MaxValue ? 0 : nextKey + 1;
            return nextKey;
        }
    }
}
